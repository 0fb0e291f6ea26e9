#include <iostream>
using namespace std;

#define MAX_ITEMS 4
#define TAX_RATE 0.25
#define GREETING "Welcome to the shop"
#define SQUARE(x) ((x) * (x))
#define MAX(a, b) ((a) > (b) ? (a) : (b))

int main()
{
    cout << GREETING << endl;

    int prices[MAX_ITEMS] = { 10, 20, 30, 42 };
    int total = 0;
    for (int i = 0; i < MAX_ITEMS; i++)
    {
        total += prices[i];
    }
    cout << "Items: " << MAX_ITEMS << endl;
    cout << "Total: " << total << endl;
    cout << "Tax: " << total * TAX_RATE << endl;

    cout << "SQUARE(7) = " << SQUARE(7) << endl;
    cout << "SQUARE(2 + 3) = " << SQUARE(2 + 3) << endl;
    cout << "MAX(12, 9) = " << MAX(12, 9) << endl;
    return 0;
}
