/*
 * An empty property attribute that carries no data and only marks fields.
 */
using UnityEngine;

public class DropdownMenuAttribute : PropertyAttribute { }
