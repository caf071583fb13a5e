/*
 * Declares the tutorial scene type, adding nothing to AppScene.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialScene : AppScene
{
}
