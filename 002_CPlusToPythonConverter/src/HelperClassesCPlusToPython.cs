#pragma warning disable 109
#pragma warning disable 162

using System;
using System.Runtime;
using System.Windows.Forms;

static class HelperClassesCPlusToPython
{
	/// <summary>
	/// Used both inside RefObjectText and by callers that wrap a by-reference argument, so the two
	/// always agree on the class name.
	/// </summary>
	public static String RefObjectClassName { get { return "RefObject"; } }
	public static String RefArgValueFieldName { get { return "arg_value"; } }
	
	/// <summary>
	/// The emitted class stores the wrapped value in one attribute whose name comes from
	/// RefArgValueFieldName.
	/// </summary>
	public static String RefObjectText
	{
		get
		{
			return "# ----------------------------------------------------------------------------------------\r\n" +
					"#\tCopyright © " + DateTime.Now.Year + " Contoso Ltd.\r\n" +
					"#\tThis class can be used by anyone provided that the copyright notice remains intact.\r\n" +
					"#\r\n" +
					"#\tThis class is used to replicate the ability to pass arguments by reference in Python.\r\n" +
					"# ----------------------------------------------------------------------------------------\r\n" +
					
					"class " + RefObjectClassName + ":\r\n" +
					"    def __init__(self, ref_arg):\r\n" +
					"        self." + RefArgValueFieldName + " = ref_arg";
		}
	}
	
	public static String ArrayHelperClassName { get { return "Arrays"; } }
	public static String ArrayDeleteMethodName { get { return "delete_array"; } }
	
	/// <summary>
	/// The emitted static method calls close() on every non-None element of the array it is given
	/// and skips None entries.
	/// </summary>
	public static String ArrayHelperClassText
	{
		get
		{
			return "# ----------------------------------------------------------------------------------------\r\n" +
					"#\tCopyright © " + DateTime.Now.Year + " Contoso Ltd.\r\n" +
					"#\tThis class can be used by anyone provided that the copyright notice remains intact.\r\n" +
					"#\r\n" +
					"#\tThis class provides the ability to delete array elements.\r\n" +
					"# ----------------------------------------------------------------------------------------\r\n" +
					
					"class " + ArrayHelperClassName + ":\r\n" +
					"    @staticmethod\r\n" +
					"    def " + ArrayDeleteMethodName + "(array):\r\n" +
					"        for element in array:\r\n" +
					"            if element is not None:\r\n" +
					"                element.close()";
		}
	}
}
