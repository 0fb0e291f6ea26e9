#include <iostream>
#include <string>
using namespace std;

void Greet(string name, string greeting = "Hello", int times = 1)
{
    for (int i = 0; i < times; i++)
    {
        cout << greeting << ", " << name << "!" << endl;
    }
}

int Power(int base, int exponent = 2)
{
    int result = 1;
    for (int i = 0; i < exponent; i++)
    {
        result *= base;
    }
    return result;
}

class Box
{
public:
    int width;
    int height;

    Box(int w = 1, int h = 1) { width = w; height = h; }

    int Area() { return width * height; }
};

int main()
{
    Greet("Ann");
    Greet("Ben", "Good morning");
    Greet("Cy", "Hi", 2);

    cout << "Power(5) = " << Power(5) << endl;
    cout << "Power(2, 10) = " << Power(2, 10) << endl;

    Box small;
    Box wide(4);
    Box large(3, 5);
    cout << "Areas: " << small.Area() << ", " << wide.Area() << ", " << large.Area() << endl;
    return 0;
}
