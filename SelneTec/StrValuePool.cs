/*
 * String-to-string dictionary of variables, filled through SVPFuncs and passed to IComm.Open as
 * configuration.
 */
using System.Collections.Generic;

namespace SelneTec
{
	internal sealed class StrValuePool : Dictionary<string, string>
	{
	}
}
