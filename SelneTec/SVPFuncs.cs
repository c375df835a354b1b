/*
 * Helpers for StrValuePool that split a dotted variable name into a pool prefix and the rest, and
 * get or set entries, reporting errors through Ret.MakeErr under PObj.StrValue. Success returns
 * the value's length rather than an OK code.
 */
using System.Collections.Generic;

// Helper-functions for StrValuePool
//
namespace SelneTec
{
    internal static class SVPFuncs
    {
        //
		// Константы/Типы
		//

	    internal enum Err : uint
		{
			VarNameIsEmpty,			// Пустое имя переменной
			UnknownVar,				// Неизвестная переменная
		}

        //
		// Функции
		//

        internal static string GetPoolName(string var_name, out string rest_name)
        {
            rest_name = var_name;

            return GetPoolName(ref rest_name);
        }

        /// <summary>
        /// Splits at the first dot and rewrites var_name to the rest: "log.level" returns "log" and
        /// leaves "level". Without a dot it returns null and var_name is unchanged.
        /// </summary>
        internal static string GetPoolName(ref string var_name)
        {
            int p = var_name.IndexOf('.');

            if (p < 0)
                return null;

            string pool_name = var_name.Substring(0, p);
            var_name = var_name.Remove(0, p + 1);

            return pool_name;
        }

        /// <summary>
        /// An existing name is always overwritten; a new one is added only when add_if_not_exist is
        /// set, otherwise UnknownVar is returned.
        /// </summary>
        internal static int SetValue(StrValuePool pool, string name, string value, bool add_if_not_exist)
        {
            if (name == string.Empty)
                return Ret.MakeErr(PObj.StrValue, (uint)Err.VarNameIsEmpty);

            if (pool.ContainsKey(name))
                pool[name] = value;
            else
            {
                if (add_if_not_exist)
                    pool.Add(name, value);
                else
                    return Ret.MakeErr(PObj.StrValue, (uint)Err.UnknownVar);
            }

            return value.Length;
        }

        internal static int SetValue(StrValuePool pool, string name, string value)
        {
            return SetValue(pool, name, value, true);
        }

        internal static int GetValue(StrValuePool pool, string name, out string value)
        {
            value = string.Empty;

            if (name == string.Empty)
                return Ret.MakeErr(PObj.StrValue, (uint)Err.VarNameIsEmpty);

            if (!pool.ContainsKey(name))
                return Ret.MakeErr(PObj.StrValue, (uint)Err.UnknownVar);

            value = pool[name];

            return value.Length;
        }
    }
}
