#include <iostream>
#include <string>
using namespace std;

string DayType(int day)
{
    string result;
    switch (day)
    {
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
            result = "weekday";
            break;
        case 6:
        case 7:
            result = "weekend";
            break;
        default:
            result = "unknown";
    }
    return result;
}

int main()
{
    for (int day = 0; day <= 7; day += 3)
    {
        cout << "Day " << day << ": " << DayType(day) << endl;
    }

    char grade = 'B';
    switch (grade)
    {
        case 'A':
            cout << "Excellent" << endl;
            break;
        case 'B':
            cout << "Good" << endl;
            break;
        case 'C':
            cout << "Fair" << endl;
            break;
        default:
            cout << "No grade" << endl;
    }
    return 0;
}
