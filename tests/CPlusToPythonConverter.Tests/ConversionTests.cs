/*
 * Drives MainForm end to end: each test puts C++ into the source text, clicks Convert, reads the
 * Python box and usually runs that Python to compare its printed output with what the C++ would
 * print. The constructor gives every test a fresh window, cleared settings and synchronous
 * conversion, so the click returns with the result in place.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CPlusToPythonConverter;
using Xunit;

public class ConversionTests : IDisposable
{
    /// <summary>
    /// Count starts at 1 and gains 2 three times, giving 7, which is over 5, so it prints "big 7";
    /// Square(4) then prints 16.
    /// </summary>
    const string ClassProgram = @"#include <iostream>
using namespace std;

class Counter
{
private:
    int count;
    int step;

public:
    Counter(int start, int stepSize)
    {
        count = start;
        step = stepSize;
    }

    void Advance()
    {
        count = count + step;
    }

    int GetCount()
    {
        return count;
    }
};

int Square(int x)
{
    return x * x;
}

int main()
{
    Counter counter(1, 2);
    for (int i = 0; i < 3; i++)
    {
        counter.Advance();
    }
    if (counter.GetCount() > 5)
    {
        cout << ""big "" << counter.GetCount() << endl;
    }
    else
    {
        cout << ""small"" << endl;
    }
    cout << Square(4) << endl;
    return 0;
}
";

    /// <summary>
    /// Writes 10 to p.x through the pointer and raises p.y from 4 to 5 through the reference, so
    /// both must reach the same object; Blue has no case and falls to default.
    /// </summary>
    const string SwitchStructEnumProgram = @"#include <iostream>
using namespace std;

enum Color
{
    Red,
    Green,
    Blue
};

struct Point
{
    int x;
    int y;
};

void Describe(Color color)
{
    switch (color)
    {
    case Red:
        cout << ""red"" << endl;
        break;
    case Green:
        cout << ""green"" << endl;
        break;
    default:
        cout << ""other"" << endl;
        break;
    }
}

int main()
{
    Point p;
    p.x = 3;
    p.y = 4;
    Point* q = &p;
    q->x = 10;
    Point& r = p;
    r.y = r.y + 1;
    cout << p.x << "" "" << p.y << endl;
    Describe(Green);
    Describe(Blue);
    return 0;
}
";

    readonly MainForm window;

    public ConversionTests()
    {
        TestSupport.ClearSettings();
        // Set again for every test because the cancel test turns this static flag off.
        MainForm.ConvertSynchronously = true;
        window = new MainForm();
    }

    public void Dispose()
    {
        window.Dispose();
    }

    /// <summary>
    /// Reads the Python box straight after the click, which only works if the conversion has
    /// finished before PerformClick returns.
    /// </summary>
    string Convert(string cplusplus)
    {
        window.SourceText = cplusplus;
        TestSupport.Control<ToolStripMenuItem>(window, "mnuConvert").PerformClick();
        return TestSupport.Control<TextBox>(window, "txtResult").Text;
    }

    [Fact]
    public void ClassFunctionLoopAndIfElseRunAsTheCPlusPlusDoes()
    {
        string python = Convert(ClassProgram);

        Assert.Equal("big 7\n16\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void SwitchStructEnumAndPointersMeanWhatTheCPlusPlusMeans()
    {
        string python = Convert(SwitchStructEnumProgram);

        Assert.Equal("10 5\ngreen\nother\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void BracesOnTheHeaderLineAndDefinesConvertToo()
    {
        // With LIMIT 3 the loop adds 0, subtracts 1 and adds 2, so total ends at 1.
        string python = Convert("#include <iostream>\n#define LIMIT 3\nint main() {\n    int total = 0;\n    for (int i = 0; i < LIMIT; i++) {\n        if (i % 2 == 0) {\n            total += i;\n        } else {\n            total -= 1;\n        }\n    }\n    std::cout << total << std::endl;\n    return 0;\n}\n");

        Assert.Equal("1\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void FileScopeVariablesLiveInTheGlobalScopeClass()
    {
        // Count runs twice, so 2 is printed only if both calls change the same file-scope
        // variable.
        string python = Convert("#include <iostream>\nint calls = 0;\n\nvoid Count()\n{\n    calls++;\n}\n\nint main()\n{\n    Count();\n    Count();\n    std::cout << calls << std::endl;\n    return 0;\n}\n");

        Assert.Equal("2\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void AStatementSnippetConvertsWithoutAFunction()
    {
        // Bare statements with no enclosing function; 0+1+2+3+4 prints 10.
        string python = Convert("int total = 0;\nfor (int i = 0; i < 5; i++)\n    total += i;\nstd::cout << total << std::endl;\n");

        Assert.DoesNotContain("def ", python);
        Assert.Equal("10\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void AnObjectPassedByValueIsCopiedThroughTheHelperCode()
    {
        // Grow sets 100 on its own copy, so a.x must still print 1.
        string python = Convert("#include <iostream>\nstruct Point\n{\n    int x;\n};\n\nvoid Grow(Point p)\n{\n    p.x = 100;\n}\n\nint main()\n{\n    Point a;\n    a.x = 1;\n    Grow(a);\n    std::cout << a.x << std::endl;\n    return 0;\n}\n");

        Assert.Contains("import copy", python);
        Assert.Equal("1\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void AConversionLeavesNothingBehindForTheNext()
    {
        // Apply(Twice, 4) gives 8 through the function pointer, and converting the same text twice
        // must give identical output.
        const string program = "#include <iostream>\nint Twice(int x)\n{\n    return 2 * x;\n}\n\nint Apply(int (*operation)(int), int value)\n{\n    return operation(value);\n}\n\nint main()\n{\n    std::cout << Apply(Twice, 4) << std::endl;\n    return 0;\n}\n";

        string first = Convert(program);

        Assert.Equal(first, Convert(program));
        Assert.Equal("8\n", TestSupport.RunPython(first));
    }

    [Fact]
    public void ConsoleInputReadsTokensAcrossLinesAndTheRestOfALine()
    {
        string python = Convert("#include <iostream>\n#include <string>\nint main()\n{\n    int a, b;\n    std::cin >> a >> b;\n    double rate;\n    std::cin >> rate;\n    std::string rest;\n    std::getline(std::cin, rest);\n    std::cout << a + b << \" \" << rate * 2 << \" [\" << rest << \"]\" << std::endl;\n    return 0;\n}\n");

        // The input gives 3, then 4 from the next line, then 1.5 from the same line, and getline
        // takes what is left, including the leading space, hence 7, 3 and [ left].
        Assert.Equal("7 3 [ left]\n", TestSupport.RunPython(python, "3\n4 1.5 left\n"));
    }

    [Fact]
    public void IndentSettingsShapeTheOutput()
    {
        // Settings are read per conversion, so changing them between two calls on one window
        // changes the second result; once tabs are on they win over the space count.
        Options.Common.NumberOfSpaces = 2;
        Assert.Contains("\r\n  return x * x", Convert(ClassProgram));

        Options.Common.UseTabs = true;
        Assert.Contains("\r\n\treturn x * x", Convert(ClassProgram));
    }

    [Fact]
    public void EnumItemNamesFollowTheAllCapsSetting()
    {
        // By default Green becomes GREEN and keeps the value 1 it has as the second item.
        Assert.Contains("GREEN = 1", Convert(SwitchStructEnumProgram));

        Options.Python.ConvertEnumItemsToAllCaps = false;
        string python = Convert(SwitchStructEnumProgram);

        Assert.Contains("Green = 1", python);
        Assert.Equal("10 5\ngreen\nother\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void NewlineOnlyLineEndingsWhenSet()
    {
        Assert.Contains("\r\n", Convert(ClassProgram));

        Options.Common.UseNewlineOnlyLineEndings = true;
        string python = Convert(ClassProgram);

        Assert.DoesNotContain("\r", python);
        Assert.Equal("big 7\n16\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void ShiftAssignmentOperatorsVariadicsAfterDefaultsAndVoidParameterListsGetPythonHeaders()
    {
        string python = Convert(@"#include <cstdio>
class Bits
{
public:
    int value;
    Bits(int v)
    {
        value = v;
    }
    Bits& operator <<=(int n)
    {
        value = value << n;
        return *this;
    }
    Bits& operator >>=(int n)
    {
        value = value >> n;
        return *this;
    }
};

void show(const char* label, int count = 2, ...)
{
    printf(""%s %d\n"", label, count);
}

int seed(void)
{
    return 3;
}

int main(void)
{
    Bits b(seed());
    b <<= 2;
    show(""left"", b.value);
    b >>= 1;
    show(""right"", b.value);
    show(""default"");
    return 0;
}
");

        // seed gives 3; shifted left by 2 it is 12 and right by 1 it is 6; the last call needs
        // count to default to 2 despite the variadic part after it.
        Assert.Equal("left 12\nright 6\ndefault 2\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void NamespaceCallsAndTwoReferenceCallsInOneStatementConvert()
    {
        string python = Convert(@"#include <iostream>
namespace outer
{
    namespace m
    {
        int g()
        {
            return 3;
        }

        int f()
        {
            return g() + 4;
        }
    }
}

namespace m = outer::m;

int bump(int& v)
{
    v = v + 1;
    return v;
}

int main()
{
    int a = 1;
    int b = 10;
    int s = bump(a) + bump(b);
    std::cout << a << "" "" << b << "" "" << s << "" "" << m::f() << std::endl;
    return 0;
}
");

        // bump raises a to 2 and b to 11 within one expression, so s is 13, and m::f() through the
        // alias gives 3 + 4 = 7.
        Assert.Equal("2 11 13 7\n", TestSupport.RunPython(python));
    }

    [Fact]
    public void TheLineLimitCutsALongerInputWithItsNote()
    {
        // Each line prints its own number, from 1 to the limit plus 20, so which lines survived
        // can be read from the output.
        StringBuilder source = new StringBuilder("#include <iostream>\nint main()\n{\n");
        for (int i = 1; i <= App.ConvertedLineLimit + 20; i++)
            source.Append("    std::cout << " + i + " << std::endl;\n");
        source.Append("    return 0;\n}\n");

        string python = Convert(source.ToString());

        Assert.Contains("the rest of the code was not converted", python);
        Assert.Contains("print(" + (App.ConvertedLineLimit - 1) + ")", python);
        Assert.DoesNotContain("print(" + (App.ConvertedLineLimit + 20) + ")", python);
    }

    [Fact]
    public void ASelectionInTheShownPythonBoxDoesNotStopTheNextConversion()
    {
        // Shows the window so focus and selection are real, then converts again while the Python
        // box holds a selection.
        window.Show();
        Convert(SwitchStructEnumProgram);
        TextBox result = TestSupport.Control<TextBox>(window, "txtResult");
        result.Focus();
        result.SelectAll();

        Assert.Equal("big 7\n16\n", TestSupport.RunPython(Convert(ClassProgram)));
    }

    [Fact]
    public void CancelStopsTheConversionWithAnEmptyResult()
    {
        StringBuilder source = new StringBuilder("int main()\n{\n    int total = 0;\n");
        // Enough statements that the conversion is still running when the timer fires.
        for (int i = 0; i < 3000; i++)
            source.Append("    total = total + " + i + ";\n");
        source.Append("    return total;\n}\n");
        // An old result is set first, so an empty result shows cancel clears the box rather than
        // leaving it.
        window.SetResult("old result");
        MainForm.ConvertSynchronously = false;

        using (Timer cancel = new Timer { Interval = 50 })
        {
            // A Windows Forms timer ticks on the UI thread, so this runs only while that thread
            // handles messages during the asynchronous conversion; it stops itself so Cancel is
            // clicked once.
            cancel.Tick += (sender, e) =>
            {
                cancel.Stop();
                Assert.True(TestSupport.Control<ToolStripMenuItem>(window, "mnuCancel").Enabled);
                TestSupport.Control<ToolStripMenuItem>(window, "mnuCancel").PerformClick();
            };
            cancel.Start();

            Assert.Equal("", Convert(source.ToString()));
        }

        // After cancel the item must be disabled again and the window must convert normally.
        Assert.False(TestSupport.Control<ToolStripMenuItem>(window, "mnuCancel").Enabled);
        Assert.Equal("big 7\n16\n", TestSupport.RunPython(Convert(ClassProgram)));
    }
}
