#include <iostream>
using namespace std;

class Point
{
public:
    int x;
    int y;

    Point(int px, int py)
    {
        x = px;
        y = py;
    }

    Point operator+(const Point& other) const
    {
        return Point(x + other.x, y + other.y);
    }

    bool operator==(const Point& other) const
    {
        return x == other.x && y == other.y;
    }

    void Print() { cout << "(" << x << ", " << y << ")" << endl; }
};

int main()
{
    int a = 17;
    int b = 5;
    cout << "a + b = " << a + b << ", a - b = " << a - b << ", a * b = " << a * b << endl;
    cout << "a % b = " << a % b << endl;
    cout << "a & b = " << (a & b) << ", a | b = " << (a | b) << ", a ^ b = " << (a ^ b) << endl;
    cout << "b << 2 = " << (b << 2) << ", a >> 1 = " << (a >> 1) << endl;

    a += 3;
    b *= 2;
    cout << "after compound assignment: " << a << " " << b << endl;
    cout << "larger: " << (a > b ? a : b) << endl;

    Point first(1, 2);
    Point second(4, 6);
    Point sum = first + second;
    sum.Print();
    if (sum == Point(5, 8))
        cout << "sum equals (5, 8)" << endl;
    return 0;
}
