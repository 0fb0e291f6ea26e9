#include <iostream>
#include <string>
using namespace std;

class Week
{
private:
    string days[7];

public:
    Week()
    {
        days[0] = "Monday";
        days[1] = "Tuesday";
        days[2] = "Wednesday";
        days[3] = "Thursday";
        days[4] = "Friday";
        days[5] = "Saturday";
        days[6] = "Sunday";
    }

    string& operator[](int index)
    {
        return days[index % 7];
    }

    int Count()
    {
        return 7;
    }
};

int main()
{
    Week week;
    cout << "Day 0: " << week[0] << endl;
    cout << "Day 4: " << week[4] << endl;
    cout << "Day 9 wraps to: " << week[9] << endl;

    week[6] = "Funday";
    for (int i = 0; i < week.Count(); i++)
    {
        cout << i << " = " << week[i] << endl;
    }
    return 0;
}
