/*
 * Runs built-in C++ samples through the converter and registers them in the main form's menu.
 * LoadSample fetches a named sample, clears earlier messages and converts it in full with empty
 * paths while App.LoadingSample is set, and shows the source and result only when display is true.
 * AddSampleMenus adds one entry per sample and groups the three method-related samples under a
 * submenu.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CPlusToPythonConverter
{
    static class SampleRunner
    {
        public static void LoadSample(bool display, string sampleName)
        {
			// Ignored while another conversion runs, which Convert marks through
			// App.ConversionInProgress.
			if (App.ConversionInProgress)
				return;

			string source, target;

			Samples.GetSourceAndTarget(sampleName, out source, out target);

			ConversionMessages.Clear();

			// Reset in finally, so an exception from Convert still clears the flag.
			App.LoadingSample = true;

			try
			{
				string converted = ConversionEngine.Convert(source, true, "", "");

				// With display false the sample is converted but nothing is shown.
				if (display)
				{
					MainForm.Instance.SourceText = source;
					MainForm.Instance.SetResult(converted);
				}
			}
			finally
			{
				App.LoadingSample = false;
			}
        }


        public static void AddSampleMenus()
        {
			// Each item pairs a caption with the enum member's name as text; for example,
			// Sample.DefinesSample gives "DefinesSample".
			MainForm.Instance.AddSampleMenuItem("Arrays", Sample.Arrays.ToString());
			MainForm.Instance.AddSampleMenuItem("Collections", Sample.Collections.ToString());
			MainForm.Instance.AddSampleMenuItem("Default Parameter Values", Sample.DefaultParameterValues.ToString());
			MainForm.Instance.AddSampleMenuItem("Defines", Sample.DefinesSample.ToString());
			MainForm.Instance.AddSampleMenuItem("Exception Handling", Sample.ExceptionHandling.ToString());
			MainForm.Instance.AddSampleMenuItem("Function Pointers", Sample.FunctionPointers.ToString());
			MainForm.Instance.AddSampleMenuItem("Indexers", Sample.Indexers.ToString());
			MainForm.Instance.AddSampleMenuItem("Inheritance", Sample.Inheritance.ToString());
			MainForm.Instance.AddSampleMenuItem("Loops", Sample.Loops.ToString());

			// In WinForms menu text "&&" shows as a single ampersand, because a lone & marks a
			// mnemonic key.
			MainForm.Instance.AddSampleSubMenu("Methods", new Dictionary<string, string>()
			{
				{ "Constructors && Destructors", Sample.ConstructorsAndDestructors.ToString() },
				{ "Pure Virtual Methods", Sample.PureVirtualMethods.ToString() },
				{ "Variable Number of Parameters", Sample.VariableParams.ToString() }
			});

			MainForm.Instance.AddSampleMenuItem("Modern C++", Sample.ModernCPlus.ToString());
			MainForm.Instance.AddSampleMenuItem("Operators", Sample.Operators.ToString());
			MainForm.Instance.AddSampleMenuItem("Switch", Sample.Switch.ToString());
        }
    }
}
