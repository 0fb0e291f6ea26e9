#include <iostream>
#include <string>
using namespace std;

class Shape
{
public:
    virtual int Area() = 0;
    virtual string Name() = 0;

    void Report()
    {
        cout << Name() << " has area " << Area() << endl;
    }
};

class Square : public Shape
{
private:
    int side;

public:
    Square(int length) : side(length) {}

    int Area() { return side * side; }
    string Name() { return "Square"; }
};

class Rectangle : public Shape
{
private:
    int width;
    int height;

public:
    Rectangle(int w, int h) : width(w), height(h) {}

    int Area() { return width * height; }
    string Name() { return "Rectangle"; }
};

int main()
{
    Square square(4);
    Rectangle rectangle(3, 7);
    square.Report();
    rectangle.Report();
    return 0;
}
