/*
 * Declares the tutorial top window type, adding nothing to AppWindowBase.
 */
using ElveVia;
using UnityEngine;

public class TutorialTopController : AppWindowBase
{
}
