#include <iostream>
#include <cstdarg>
using namespace std;

int Sum(int count, ...)
{
    va_list arguments;
    va_start(arguments, count);
    int total = 0;
    for (int i = 0; i < count; i++)
    {
        total += va_arg(arguments, int);
    }
    va_end(arguments);
    return total;
}

int Largest(int count, ...)
{
    va_list arguments;
    va_start(arguments, count);
    int largest = va_arg(arguments, int);
    for (int i = 1; i < count; i++)
    {
        int value = va_arg(arguments, int);
        if (value > largest)
            largest = value;
    }
    va_end(arguments);
    return largest;
}

int main()
{
    cout << "Sum of 2 values: " << Sum(2, 10, 20) << endl;
    cout << "Sum of 4 values: " << Sum(4, 1, 2, 3, 4) << endl;
    cout << "Largest of 5 values: " << Largest(5, 8, 3, 19, 4, 11) << endl;
    return 0;
}
