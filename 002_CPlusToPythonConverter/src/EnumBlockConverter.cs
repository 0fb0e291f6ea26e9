using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Converts one C++ enum, header then body lines, and numbers items that have no explicit value
/// from the last value seen in the same enum.
/// </summary>
internal sealed class EnumBlockConverter
    {
        public EnumBlockConverter Clone => (EnumBlockConverter)MemberwiseClone();

        private string _enumName = "";
        /// <summary>
        /// Starts at "-1" so the first unvalued item gets the next number after it; Reset restores
        /// this before each new enum.
        /// </summary>
        private string _lastValue = "-1";


        /// <summary>
        /// Must run between enums, otherwise the numbering carries on from the previous enum's last
        /// value.
        /// </summary>
        public void Reset()
        {
            _enumName = "";
            _lastValue = "-1";
        }

        public void ConvertEnumHeader(ref string inputCode, _g3854._g3855 blockState)
        {
            _enumName = _g738._g764(inputCode);

            // An empty name means an anonymous enum; a generated name is used instead and a notice
            // is raised.
            if (_enumName.Length == 0) // This is an anonymous enum
            {
                _enumName = "AnonymousEnum";
                _g4008._g3904.Copyright_Dorbevo_Software_Solutions_g1161(ref _enumName);
                Copyright_Dorbevo_Software_Solutions_g2381._g2404(Copyright_Dorbevo_Software_Solutions_g496.EnumsMustBeNamed);
            }

            inputCode = Copyright_Dorbevo_Software_Solutions_g2791._g2813(inputCode) + "class " + _enumName + "(Enum):";
			// Pushes an enum block marker so the following lines are recognised as inside this
			// enum.
			blockState._g3858.Push(new Copyright_Dorbevo_Software_Solutions_g3791(_g3790.EnumBlock, _enumName));

            if (_g189._g230(_enumName, out string type))
            {
                inputCode = Copyright_Dorbevo_Software_Solutions_g2791._g2839(inputCode, _enumName, type, false, true);
            }
        }

        public void ConvertEnumLine(string currentLine, _g3854._g3855 blockState, List<string> lines, int lineIndex, StringBuilder output, string linePrefix, ref string typeData, out bool convertedFine)
        {
            convertedFine = false;
            
            // Blank lines and the lone brace lines are not items, so convertedFine stays false for
            // them.
            if (currentLine.Trim().Length > 0 && currentLine.Trim() != "{" && currentLine.Trim() != "};")
            {
                string indent = Copyright_Dorbevo_Software_Solutions_g2791._g2813(currentLine);

                // A pending comment prefix is reported and flushed before the items are written.
                if (linePrefix.Length > 0)
                {
                    Copyright_Dorbevo_Software_Solutions_g2381._g2404(Copyright_Dorbevo_Software_Solutions_g496._g287);
                    Copyright_Dorbevo_Software_Solutions_g2381._g2397(output);
                }

                // One source line may hold several comma-separated items, and each one is emitted
                // on its own output line.
                foreach (string item in Copyright_Dorbevo_Software_Solutions_g2791.Copyright_Dorbevo_Software_Solutions_g2841(currentLine, ',', false))
                {
                    string currentItem = item.Trim();
                    if (currentItem.Length == 0)
                        continue;

                    if (_g2769._g2773(currentItem, '['))
                        _g3805._g3819(ref currentItem, out _);

                    int equalSignIdx = currentItem.IndexOf('=');
                    if (equalSignIdx > -1)
                    {
                        _g3805._g3815(ref currentItem);
                        
                        string initValue = currentItem.Substring(equalSignIdx + 1);
                        string convertedCharConstants = initValue;
                        // Char constants in the initializer are converted, and the item is rebuilt
                        // only when that conversion changed the text.
                        _g510._g518(ref convertedCharConstants, false, blockState._g3864, _enumName);
                        if (convertedCharConstants != initValue)
                            currentItem = currentItem.Substring(0, equalSignIdx).TrimEnd() + " = " + convertedCharConstants.TrimStart();
                        
                        // The '=' position is looked up again because the rewrites above can move
                        // it.
                        equalSignIdx = currentItem.IndexOf('=');
                    }

                    if (linePrefix.Length > 0)  // This is a comment associated with the previous item in the enum
                        output.Append(Environment.NewLine + indent + _g127._g129 + linePrefix);

                    string firstItem = _g2293._g2302(currentItem, 0);
                    if (_g189._g240(firstItem, out string convertedType))
                        currentItem = Copyright_Dorbevo_Software_Solutions_g2791._g2839(currentItem, firstItem, convertedType, false, true);

                    if (_g189._g224 != _g188.None)
                    {
                        int noLonger = -1;
                        _g4008._g3904._g4023(ref currentItem, "", null, ref noLonger, null, false, false, blockState);
                        _g4008._g3904._g4022(ref currentItem, firstItem, blockState);
                    }

                    string setToCurrentItem;
                    if (equalSignIdx > -1)
                    {
                        // An explicit value becomes the base for numbering the following unvalued
                        // items, and it is kept as text even when it is an expression.
                        _lastValue = currentItem.Substring(equalSignIdx + 1).TrimStart();

                        setToCurrentItem = currentItem.Substring(0, equalSignIdx).TrimEnd() + " = " + _lastValue;
                    }
                    else
                    {
                        // An unvalued item gets the value derived from _lastValue, and that result
                        // becomes the new base for the next item.
                        string num = Copyright_Dorbevo_Software_Solutions_g2456._g2495(_lastValue);
                        setToCurrentItem = currentItem + " = " + num;
                        
                        _lastValue = num;
                    }

                    output.Append(Environment.NewLine + indent + setToCurrentItem); 
                }
                
                // Type data is appended once after all items on the line, then cleared so it is
                // not repeated on later lines.
                if (typeData.Length > 0)
                {
                    output.Append(" " + _g127._g129 + typeData);
                    typeData = "";
                }

                convertedFine = true;
            }
        }
    }
