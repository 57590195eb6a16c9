using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TelneVex.PacketLib
{
    /// <summary>
    /// Finds handler methods by attribute across every assembly loaded in the current domain.
    /// </summary>
    public class Reflector
    {
        public static IEnumerable<Pair<TempAttribute, MethodInfo>> FindMethodsByAttribute<TempAttribute>()
            where TempAttribute : Attribute
        {
            // Assemblies from the global assembly cache are skipped. Only public methods are
            // found, and inherited attributes are ignored. The query is lazy and runs again each
            // time it is enumerated.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(Assembly => !Assembly.GlobalAssemblyCache)
                .SelectMany(Assembly => Assembly.GetTypes())
                .SelectMany(Type => Type.GetMethods())
                .Select(Method =>
                        new
                        {
                            Method,
                            CustomAttribute = Attribute.GetCustomAttribute(Method, typeof(TempAttribute), false) as TempAttribute
                        }
                       )
                .Where(Match => Match.CustomAttribute != null)
                .Select(Match => new Pair<TempAttribute, MethodInfo>(Match.CustomAttribute, Match.Method));
        }

    }
}
