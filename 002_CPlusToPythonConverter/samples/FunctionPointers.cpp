#include <iostream>
using namespace std;

int Add(int a, int b)
{
    return a + b;
}

int Subtract(int a, int b)
{
    return a - b;
}

int Multiply(int a, int b)
{
    return a * b;
}

int Apply(int (*operation)(int, int), int x, int y)
{
    return operation(x, y);
}

typedef int (*BinaryOperation)(int, int);

int main()
{
    int (*chosen)(int, int) = Add;
    cout << "Add through pointer: " << chosen(6, 3) << endl;

    chosen = Subtract;
    cout << "Subtract through pointer: " << chosen(6, 3) << endl;

    cout << "Apply Multiply: " << Apply(Multiply, 6, 3) << endl;

    BinaryOperation operations[3] = { Add, Subtract, Multiply };
    for (int i = 0; i < 3; i++)
    {
        cout << "Operation " << i << " gives " << operations[i](8, 2) << endl;
    }
    return 0;
}
