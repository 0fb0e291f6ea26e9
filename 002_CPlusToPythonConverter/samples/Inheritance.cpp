#include <iostream>
#include <string>
using namespace std;

class Animal
{
protected:
    string name;
public:
    Animal(string animalName) { name = animalName; }

    virtual void Speak()
    {
        cout << name << " makes a sound" << endl;
    }

    void Describe()
    {
        cout << "This is " << name << endl;
    }
};

class Dog : public Animal
{
public:
    Dog(string dogName) : Animal(dogName) {}

    void Speak()
    {
        Animal::Speak();
        cout << name << " says Woof" << endl;
    }
};

class Cat : public Animal
{
public:
    Cat(string catName) : Animal(catName) {}
};

int main()
{
    Dog dog("Rex");
    Cat cat("Tom");
    dog.Describe();
    dog.Speak();
    cat.Describe();
    cat.Speak();
    return 0;
}
