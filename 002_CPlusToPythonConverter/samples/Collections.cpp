#include <iostream>
#include <string>
#include <vector>
#include <map>
using namespace std;

int main()
{
    vector<int> scores;
    scores.push_back(70);
    scores.push_back(85);
    scores.push_back(92);
    cout << "Number of scores: " << scores.size() << endl;

    int total = 0;
    for (int i = 0; i < scores.size(); i++)
    {
        total += scores[i];
    }
    cout << "Total score: " << total << endl;

    scores.pop_back();
    cout << "After pop_back the last score is " << scores.back() << endl;

    map<string, int> ages;
    ages["Alice"] = 31;
    ages["Bob"] = 27;
    ages["Carol"] = 45;
    cout << "Bob is " << ages["Bob"] << endl;

    if (ages.find("Dave") == ages.end())
    {
        cout << "Dave is not in the map" << endl;
    }

    for (map<string, int>::iterator it = ages.begin(); it != ages.end(); ++it)
    {
        cout << it->first << " -> " << it->second << endl;
    }

    scores.clear();
    cout << "Scores left after clear: " << scores.size() << endl;
    return 0;
}
