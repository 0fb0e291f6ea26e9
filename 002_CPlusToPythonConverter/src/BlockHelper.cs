/// <summary>
/// Finds the innermost class, struct or union block among the open block markers, and picks the
/// Python literal text that stands as the default value for a type. Both methods read their input
/// and have no state of their own.
/// </summary>
internal static class BlockHelper
    {
        public static Copyright_Dorbevo_Software_Solutions_g3791 FindEnclosingClassBlock(System.Collections.Generic.Stack<Copyright_Dorbevo_Software_Solutions_g3791> blockMarkers)
        {
            if (blockMarkers != null && blockMarkers.Count > 0)
            {
                // Stack.ToArray lists items in pop order, so the innermost (most recently pushed)
                // marker is checked first. A null, empty or class-free stack gives null.
                Copyright_Dorbevo_Software_Solutions_g3791[] markers = blockMarkers.ToArray();
                for (int i = 0; i < markers.Length; i++)
                {
                    switch (markers[i]._g3793)
                    {
                        case _g3790.ClassBlock:
                        case _g3790.StructBlock:
                        case _g3790.UnionBlock:

                            return markers[i];
                    }
                }
            }

            return null;
        }
		
		public static string GetDefaultValue(string type)
        {
            _g344 typeCode = _g3448._g3523(type);
            // Every type code that _g3448._g3509 accepts gets "0" before the switch is reached.
            if (_g3448._g3509(typeCode))
                return "0";

            switch (typeCode)
            {
                case _g344.String:
                    return "\"\"";
                case _g344.Object:
                    return "None";
                case _g344.Boolean:
                    return "False";
                case _g344.Double:
                case _g344.Float:
                    return "0";
                case _g344.Char:
                    return "'\\0'";
                default:
                    // Unlisted codes give "0" when _g4008._g3904._g2907 accepts the raw type text,
                    // otherwise None.
                    if (_g4008._g3904._g2907(type))
                        return "0";
                    return "None";
            }
        }
    }
