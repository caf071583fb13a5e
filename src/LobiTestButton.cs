/*
 * Button handlers that forward directly to LobiManager: start or stop recording, call
 * RecPresentLobiPost with fixed test arguments, or call RecPresentLobiPlay.
 */
using UnityEngine;

public class LobiTestButton : ElveVia.CMNBehaviour
{
    public void OnButtonRecStart()
    {
        LobiManager.RecStart();
    }

    public void OnButtonRecStop()
    {
        LobiManager.RecStop();
    }

    public void OnButtonLobiPost()
    {
        LobiManager.RecPresentLobiPost("test", "test", 0L, string.Empty, string.Empty);
    }

    public void OnButtonLobiPlay()
    {
        LobiManager.RecPresentLobiPlay();
    }
}
