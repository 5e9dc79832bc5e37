/*
 * Property attribute that stores in Varname the variable name passed to its constructor.
 */
using UnityEngine;

public class ArrayTitle : PropertyAttribute
{
    public string Varname;
    public ArrayTitle(string ElementTitleVar)
    {
        Varname = ElementTitleVar;
    }
}
