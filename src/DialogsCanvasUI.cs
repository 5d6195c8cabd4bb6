/*
 * Gives the dialogs canvas a singleton access point with no behaviour.
 */
using UnityEngine;
using Welrinor;

public class DialogsCanvasUI : WelrinorSingletonSafe<DialogsCanvasUI>
{
}
