using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Converts one C++ enum, header then body lines, and numbers items that have no explicit value
/// from the last value seen in the same enum.
/// </summary>
internal sealed class EnumConversion
    {
        public EnumConversion Clone => (EnumConversion)MemberwiseClone();

        private string _enumName = "";
        private string _enumKey = "";
        /// <summary>
        /// Starts at "-1" so the first unvalued item gets the next number after it; Reset restores
        /// this before each new enum.
        /// </summary>
        private string _lastValue = "-1";


        /// <summary>
        /// Must run between enums, otherwise the numbering carries on from the previous enum's last
        /// value.
        /// </summary>
        public void End()
        {
            _enumName = "";
            _lastValue = "-1";
        }

        public void Begin(ref string inputCode, ConversionPasses.ConversionState blockState)
        {
            _enumName = GetEnumName(inputCode);

            // An empty name means an anonymous enum; a generated name is used instead and a notice
            // is raised.
            if (_enumName.Length == 0) // This is an anonymous enum
            {
                _enumName = "AnonymousEnum";
                MemberRegistry.Current.MakeUniqueName(ref _enumName);
                Notes.Add(ConversionNote.EnumsMustBeNamed);
            }

            // The items are recorded under the enum's key, so that their uses are renamed and
            // qualified like the items; those of a plain enum are also named without the enum.
            _enumKey = TypeScope.Current.CurrentTypePath.Length > 0 ? TypeScope.Current.CurrentTypePath + "." + _enumName : _enumName;
            if (!System.Text.RegularExpressions.Regex.IsMatch(inputCode, @"\benum\s+(?:class|struct)\b"))
                MemberRegistry.Current.AddUnscopedEnum(_enumKey);

            inputCode = LineTools.GetIndent(inputCode) + "class " + _enumName + "(Enum):";
			// Pushes an enum block marker so the following lines are recognised as inside this
			// enum.
			blockState.Blocks.Push(new Block(BlockType.EnumBlock, _enumName));

            if (TryRename(_enumName, "", out string newEnumName))
            {
                inputCode = LineTools.ReplaceWords(inputCode, _enumName, newEnumName, false, true);
            }
        }

        public void ConvertLine(string currentLine, ConversionPasses.ConversionState blockState, List<string> lines, int lineIndex, StringBuilder output, string linePrefix, ref string typeData, out bool convertedFine)
        {
            convertedFine = false;
            
            // Blank lines and the lone brace lines are not items, so convertedFine stays false for
            // them.
            if (currentLine.Trim().Length > 0 && currentLine.Trim() != "{" && currentLine.Trim() != "};")
            {
                string indent = LineTools.GetIndent(currentLine);

                // A pending comment prefix is reported and flushed before the items are written.
                if (linePrefix.Length > 0)
                {
                    Notes.Add(ConversionNote.AttributesNotConverted);
                    Notes.Write(output);
                }

                // One source line may hold several comma-separated items, and each one is emitted
                // on its own output line.
                foreach (string item in LineTools.SplitOutsideBrackets(currentLine, ',', false))
                {
                    string currentItem = item.Trim();
                    if (currentItem.Length == 0)
                        continue;

                    if (currentItem.IndexOf('[') > -1)
                        DeclarationConverter.ExtractAttributes(ref currentItem, out _);

                    int equalSignIdx = currentItem.IndexOf('=');
                    if (equalSignIdx > -1)
                    {
                        DeclarationConverter.ConvertStaticCasts(ref currentItem);
                        
                        string initValue = currentItem.Substring(equalSignIdx + 1);
                        string convertedCharConstants = initValue;
                        // Char constants in the initializer are converted, and the item is rebuilt
                        // only when that conversion changed the text.
                        TypeNameConversion.Convert(ref convertedCharConstants, false, blockState.NamespaceName, _enumName);
                        if (convertedCharConstants != initValue)
                            currentItem = currentItem.Substring(0, equalSignIdx).TrimEnd() + " = " + convertedCharConstants.TrimStart();
                        
                        // The '=' position is looked up again because the rewrites above can move
                        // it.
                        equalSignIdx = currentItem.IndexOf('=');
                    }

                    if (linePrefix.Length > 0)  // This is a comment associated with the previous item in the enum
                        output.Append(Environment.NewLine + indent + Comments.Marker + linePrefix);

                    string itemName = IdentifierTools.FirstWord(currentItem, 0);
                    MemberRegistry.Current.AddEnumMember(itemName, _enumName, _enumKey);
                    if (TryRename(itemName, Options.Python.ConvertEnumItemsToAllCaps ? itemName.ToUpper() : "", out string newItemName))
                        currentItem = LineTools.ReplaceWords(currentItem, itemName, newItemName, false, true);

                    if (MemberRegistry.Current.HasProperties)
                    {
                        int offset = -1;
                        MemberRegistry.Current.ConvertFieldAccesses(ref currentItem, "", null, ref offset, null, false, false, blockState);
                        MemberRegistry.Current.RenameFieldsInOuterType(ref currentItem, "", null, ref offset, null, false, false, blockState);
                    }
                    // A renamed or rewritten item can be longer or shorter, so the '=' is looked
                    // up again.
                    equalSignIdx = currentItem.IndexOf('=');

                    string itemAssignment;
                    if (equalSignIdx > -1)
                    {
                        // An explicit value becomes the base for numbering the following unvalued
                        // items, and it is kept as text even when it is an expression.
                        _lastValue = currentItem.Substring(equalSignIdx + 1).TrimStart();

                        itemAssignment = currentItem.Substring(0, equalSignIdx).TrimEnd() + " = " + _lastValue;
                    }
                    else
                    {
                        // An unvalued item gets the value derived from _lastValue, and that result
                        // becomes the new base for the next item.
                        string num = NextValue(_lastValue);
                        itemAssignment = currentItem + " = " + num;
                        
                        _lastValue = num;
                    }

                    output.Append(Environment.NewLine + indent + itemAssignment); 
                }
                
                // Type data is appended once after all items on the line, then cleared so it is
                // not repeated on later lines.
                if (typeData.Length > 0)
                {
                    output.Append(" " + Comments.Marker + typeData);
                    typeData = "";
                }

                convertedFine = true;
            }
        }

        /// <summary>
        /// The enum's name from its header: the first word after "enum" (and "class" or "struct"
        /// of a scoped enum), or "" for an anonymous enum. An underlying type after ':' is not a
        /// name.
        /// </summary>
        private static string GetEnumName(string header)
        {
            string code = header;
            string comment;
            Comments.Split(ref code, out comment);
            int position = LineTools.IndexOfWord(code, "enum", 0, true);
            position = position > -1 ? position + "enum".Length : 0;
            string name = IdentifierTools.WordAfter(code, position);
            if (name == "class" || name == "struct")
            {
                position = code.IndexOf(name, position) + name.Length;
                name = IdentifierTools.WordAfter(code, position);
            }
            return name;
        }

        /// <summary>
        /// Asks the renaming rules for a declared name: a Python keyword gets the keyword-renaming
        /// form, otherwise a differing adjustedName is taken. False when the name stays.
        /// </summary>
        private static bool TryRename(string name, string adjustedName, out string newName)
        {
            newName = Options.Renames.GetNewName(name, adjustedName, false);
            return newName.Length > 0 && newName != name;
        }

        /// <summary>
        /// The value of the next unvalued item: one more than an integer value (decimal or hex),
        /// otherwise the previous value's expression plus one.
        /// </summary>
        private static string NextValue(string lastValue)
        {
            string value = lastValue.Trim();
            long number;
            if (long.TryParse(value, out number))
            {
                return (number + 1).ToString();
            }
            if ((value.StartsWith("0x") || value.StartsWith("0X")) && long.TryParse(value.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out number))
            {
                return (number + 1).ToString();
            }
            // "A + 2" gives "A + 3", so a run of unvalued items after an expression stays readable.
            int plus = value.LastIndexOf('+');
            if (plus > 0 && long.TryParse(value.Substring(plus + 1).Trim(), out number) && value.IndexOfAny(new char[] { '(', '?', '<', '>' }) == -1)
            {
                return value.Substring(0, plus).TrimEnd() + " + " + (number + 1);
            }
            return value + " + 1";
        }
    }
