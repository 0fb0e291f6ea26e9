#include <iostream>
#include <string>
using namespace std;

class Resource
{
private:
    string name;

public:
    Resource()
    {
        name = "unnamed";
        cout << "Default constructor: " << name << endl;
    }

    Resource(string resourceName)
    {
        name = resourceName;
        cout << "Constructor: " << name << endl;
    }

    ~Resource()
    {
        cout << "Destructor: " << name << endl;
    }

    void Use()
    {
        cout << "Using " << name << endl;
    }
};

int main()
{
    Resource first("file");
    first.Use();

    Resource* second = new Resource("connection");
    second->Use();
    delete second;

    Resource* spare = new Resource();
    spare->Use();
    delete spare;

    cout << "End of main" << endl;
    return 0;
}
