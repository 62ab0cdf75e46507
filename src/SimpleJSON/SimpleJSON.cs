/*
 * Declares JSON node kinds and the compact or indented text modes.
 */
using System;

namespace SimpleJSON
{
    public enum JSONNodeType
	{
		Array = 1,
		Object = 2,
		String = 3,
		Number = 4,
		NullValue = 5,
		Boolean = 6,
		None = 7,
		Custom = 0xFF,
	}

	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
