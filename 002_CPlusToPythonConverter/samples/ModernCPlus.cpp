#include <iostream>
#include <string>
#include <vector>
using namespace std;

class Item
{
public:
    string name;
    int price;

    Item(string itemName, int itemPrice) : name(itemName), price(itemPrice)
    {
    }
};

int main()
{
    auto count = 3;
    auto label = string("items");
    cout << "Buying " << count << " " << label << endl;

    vector<Item> basket = { Item("apple", 2), Item("bread", 3), Item("cheese", 7) };
    int total = 0;
    for (const auto& item : basket)
    {
        cout << item.name << " costs " << item.price << endl;
        total += item.price;
    }
    cout << "Total: " << total << endl;

    int discount = 1;
    auto discounted = [discount](int price) { return price - discount; };
    cout << "Cheese after discount: " << discounted(7) << endl;

    vector<int> values = { 1, 2, 3, 4 };
    vector<int> squares;
    for (int value : values)
    {
        squares.push_back(value * value);
    }
    cout << "Last square: " << squares.back() << endl;

    Item* missing = nullptr;
    if (missing == nullptr)
    {
        cout << "No item selected" << endl;
    }
    return 0;
}
