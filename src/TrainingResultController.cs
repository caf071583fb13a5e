/*
 * Declares TrainingResultController, an AppWindowBase window exposing a parameterless SetData
 * method.
 */
using ElveVia;
using Cosmicball;

public class TrainingResultController : AppWindowBase {

    public void SetData()
    {

    }
}
