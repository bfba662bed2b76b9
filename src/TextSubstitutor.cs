using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Replaces placeholder keys in text with fixed values or with the results of delegates.
/// </summary>
class TextSubstitutor
{
	#region Instance Data

	/// <summary>
	/// The dictionary used to record the string substitutions that should take place.
	/// </summary>
	protected readonly Dictionary<string, Object> substitutions;

	/// <summary>
	/// The context passed to substitution delegates.
	/// </summary>
	private readonly Object m_Context;

	#endregion

	#region Interface

	/// <summary>
	/// Create a new substitutor that uses the given dictionary.
	/// </summary>
	/// <param name="dictSubstitutions"></param>
	internal TextSubstitutor(Dictionary<string, Object> dictSubstitutions)
	{
		// Shares the given dictionary, so later changes show through both references. The copy
		// constructor does not share.
		substitutions = dictSubstitutions;
	}

	/// <summary>
	/// Create a new substitutor that makes a copy of its parent's list.
	/// </summary>
	/// <param name="parent"></param>
	internal TextSubstitutor(TextSubstitutor parent) : this(parent, null)
	{
	}

	/// <summary>
	/// Create a new substitutor that makes a copy of its parent's list.
	/// </summary>
	/// <param name="parent"></param>
	internal TextSubstitutor(TextSubstitutor parent, Object objContext)
	{
		// Copies the entries, so adding or removing here leaves the parent unchanged. The value
		// objects themselves are still shared.
		substitutions = new Dictionary<string, Object>(parent.substitutions);
		m_Context = objContext;
	}

	/// <summary>
	/// Replace all the substitution strings in the text with their values.
	/// </summary>
	/// <param name="strText">The text to process.</param>
	/// <returns>The processed string</returns>
	internal string Substitute(string strText)
	{
		return this.SubstituteAll(new StringBuilder(strText));
	}

	/// <summary>
	/// Add a new substitution entry to the list.
	/// </summary>
	/// <param name="strLookFor">The string value to search for and replace.</param>
	/// <param name="objSubFor">The value that should be substituted.</param>
	internal void AddSubstitution(String strLookFor, Object objSubFor)
	{
		// Dictionary.Add throws ArgumentException if the key is already present.
		substitutions.Add(strLookFor, objSubFor);
	}

	/// <summary>
	/// Remove a named substitution entry from the list.
	/// </summary>
	/// <param name="strLookFor">The substitution value to remove.</param>
	internal void RemoveSubstitution(String strLookFor)
	{
		// Removing a key that is not present does nothing.
		substitutions.Remove(strLookFor);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Scan the text and replace all found instances of substitution strings
	/// with their substitutions.
	/// </summary>
	/// <param name="strText">The text to process.</param>
	/// <returns>The processed string</returns>
	protected string SubstituteAll(StringBuilder strText)
	{
		// do the replacements
		Object objSubFor;
		// Keys are applied in dictionary order. A substituted value that contains another key is
		// replaced only if that key comes later.
		foreach (string strLookFor in substitutions.Keys)
		{
			// Only keys containing both '{' and '}' are applied. For example, "{name}" is replaced
			// but "name" is ignored.
			if (substitutions.TryGetValue(strLookFor, out objSubFor)
				&& strLookFor.IndexOf('{') != -1
				&& strLookFor.IndexOf('}') != -1)
			{
				if (objSubFor is Delegate)
				{
					try
					{
						// The delegate is called with m_Context as its only argument, and its
						// result is cast to string. Any exception, including a failed cast,
						// replaces the key with "".
						strText.Replace(strLookFor, (string)((Delegate)objSubFor).DynamicInvoke(m_Context));
					}
					catch // an exception means that we can't find the value !
					{
						strText.Replace(strLookFor, "");
					}
				}
				else
				{
					// A null value throws here. Only delegates get the empty-string fallback.
					strText.Replace(strLookFor, objSubFor.ToString());
				}
			}
		}

		// return edited value
		return strText.ToString();
	}

	/// <summary>
	/// Scan the text and replace all found instances of substitution strings with their
	/// substituted equivalents.  The string is then formatted correctly in RTF.
	/// </summary>
	/// <param name="strText"></param>
	/// <param name="rtfWidget"></param>
	internal void SubstituteToControl(string strText, ref RtfTextBox rtfWidget)
	{
		// do the replacements
		string subResult = this.SubstituteAll(new StringBuilder(strText));

		// now convert any HTML into RTF
		string format = HtmlTextConverter.ConvertToText(subResult);

		// "" from the converter means the markup did not convert.
		if (format == "") {
			// text did not contain HTML, so show it as it is
			
			rtfWidget.Text = subResult;
			return;
		}
		try
		{
			// If SetRtf throws, the RTF source is shown as text instead.
			rtfWidget.SetRtf(format);
		}
			// if there is something wrong with the RTF an exception is thrown
		catch
		{
			// just display the converted RTF in order to highlight the problem
			rtfWidget.Text = format;
		}
	}

	#endregion
}
