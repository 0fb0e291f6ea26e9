#include <iostream>
#include <string>
using namespace std;

int Sum(int values[], int count)
{
    int total = 0;
    for (int i = 0; i < count; i++)
    {
        total += values[i];
    }
    return total;
}

int main()
{
    int numbers[5] = { 4, 8, 15, 16, 23 };
    cout << "Sum: " << Sum(numbers, 5) << endl;

    int largest = numbers[0];
    for (int i = 1; i < 5; i++)
    {
        if (numbers[i] > largest)
            largest = numbers[i];
    }
    cout << "Largest: " << largest << endl;

    numbers[2] = 42;
    cout << "Third element is now " << numbers[2] << endl;

    int grid[2][3] = { { 1, 2, 3 }, { 4, 5, 6 } };
    for (int row = 0; row < 2; row++)
    {
        int rowTotal = 0;
        for (int column = 0; column < 3; column++)
        {
            rowTotal += grid[row][column];
        }
        cout << "Row " << row << " total: " << rowTotal << endl;
    }

    string colors[3] = { "red", "green", "blue" };
    for (int i = 0; i < 3; i++)
    {
        cout << "Color " << i << ": " << colors[i] << endl;
    }
    return 0;
}
