/*
 * Empty behaviour deriving from ElveVia.CMNBehaviour; it declares no members of its own.
 */
using UnityEngine;


public class TestCharacterViewer : ElveVia.CMNBehaviour
{
}
