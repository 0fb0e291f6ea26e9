#include <iostream>
#include <stdexcept>
using namespace std;

class InsufficientFunds
{
public:
    int missing;

    InsufficientFunds(int amount) { missing = amount; }
};

int Divide(int numerator, int denominator)
{
    if (denominator == 0) throw runtime_error("division by zero");
    return numerator / denominator;
}

void Withdraw(int balance, int amount)
{
    if (amount > balance) throw InsufficientFunds(amount - balance);
    cout << "Withdrew " << amount << ", balance " << balance - amount << endl;
}

int main()
{
    try
    {
        cout << "10 / 2 = " << Divide(10, 2) << endl;
        int impossible = Divide(10, 0);
        cout << "10 / 0 = " << impossible << endl;
    }
    catch (const runtime_error& error)
    {
        cout << "Error: " << error.what() << endl;
    }

    try
    {
        Withdraw(100, 30);
        Withdraw(100, 250);
    }
    catch (InsufficientFunds& problem)
    {
        cout << "Short by " << problem.missing << endl;
    }

    cout << "Done" << endl;
    return 0;
}
