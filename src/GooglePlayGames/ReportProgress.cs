/*
 * Internal callback type taking an id, a double progress and an Action<bool> callback.
 */
namespace GooglePlayGames
{
    using System;
    using UnityEngine;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
