/*
 * Keeps one static Hashtable that the whole process shares; it is null until some code assigns it.
 */
using System.Collections;

internal class SharedLookup {
    internal static Hashtable Table;
}
