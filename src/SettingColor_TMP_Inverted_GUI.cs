/*
 * An empty MonoBehaviour: it holds no fields and runs no code.
 */
using UnityEngine;

public class SettingColor_TMP_Inverted_GUI : MonoBehaviour
{
}
