#include <iostream>
using namespace std;

int main()
{
    cout << "for loop:";
    for (int i = 1; i <= 5; i++)
    {
        cout << " " << i;
    }
    cout << endl;

    int countdown = 3;
    while (countdown > 0)
    {
        cout << "while loop: " << countdown << endl;
        countdown--;
    }

    int attempts = 0;
    do
    {
        attempts++;
        cout << "do-while attempt " << attempts << endl;
    } while (attempts < 2);

    cout << "odd numbers below 10:";
    for (int n = 0; n < 100; n++)
    {
        if (n >= 10)
            break;
        if (n % 2 == 0)
            continue;
        cout << " " << n;
    }
    cout << endl;

    for (int row = 1; row <= 3; row++)
    {
        for (int column = 1; column <= 3; column++)
        {
            cout << row * column << "\t";
        }
        cout << endl;
    }
    return 0;
}
