/*
 * Schedules and cancels local notifications and registers the device for push through a native
 * Android plugin class, using static methods that act on the instance stored in Awake. Local ids
 * cycle through 0–99, and localData records the pending ids so that Cancel and Clear can cancel
 * them; Awake and resuming from pause clear them all. Registration starts a coroutine that waits
 * up to RegisterTimeout seconds for OnRegisterDevice, which saves or deletes the id in PlayerPrefs
 * and passes it to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


//!< 通知管理クラス.
public class NoticeManager : MonoBehaviour {
  public class PushData {
    public class Details {
      public string title;
      public string text;
      public string ticker;
      public string bundleid;
    }
    public string[] registration_ids;
    public Details data;
  }

  public const float RegisterTimeout = 5.0f;

  private static NoticeManager me = null;
  private string registerId;
  private Action<string> onRegisterDevice;
  private Dictionary<int, System.Object> localData = new Dictionary<int, System.Object>();
  private int localId;

  private bool isRegistering;

  void Awake() {
    me = this;

    Clear();
  }
  void OnApplicationPause(bool pause) {
    if (pause == false) {
      Clear();
    }
  }

  public static string RegisterId {
    get { return me.registerId; }
  }
  public static bool IsRegister {
    get { return (NoticeManager.RegisterId != null); }
  }

  public static int SendLocal(string title, string text, string ticker, float seconds) {
    int id = me.localId;
    // Wraps at 100: after id 99 the next is 0, and the Cancel below drops any older notification
    // that still holds the reused id.
    me.localId = (me.localId + 1) % 100;
    NoticeManager.Cancel(id);

    object obj = null;
    using (AndroidJavaClass plugin = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
      plugin.CallStatic("ScheduleLocalNotification", id, title, text, ticker, seconds);
    }
    me.localData.Add(id, obj);
    return id;
  }
  public static void Cancel(int id) {
    if (me.localData.ContainsKey(id) == false) {
      return;
    }

    using (AndroidJavaClass plugin = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
      plugin.CallStatic("CancelNotification", id);
    }
    me.localData.Remove(id);
  }
  public static void Clear() {
    using (AndroidJavaClass plugin = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
      foreach (int id in me.localData.Keys) {
        plugin.CallStatic("CancelNotification", id);
      }
      plugin.CallStatic("ClearAllNotifications");
    }
    me.localData.Clear();
  }

  /// <summary>
  /// Returns null without starting anything when an id is already held; otherwise the returned
  /// coroutine can be yielded on to wait for the result.
  /// </summary>
  public static UnityEngine.YieldInstruction RegisterDevice(string senderId, Action<string> callback) {
    if (IsRegister == true) {
      return null;
    }

    me.onRegisterDevice = callback;
    return me.StartCoroutine(me.CoroutineRegisterDevice(senderId));
  }
  private IEnumerator CoroutineRegisterDevice(string senderId) {
    me.isRegistering = true;

    using (AndroidJavaClass gcm = new AndroidJavaClass("dw.android.plugin.NotificationRegister")) {
      gcm.CallStatic("Initialize", senderId, me.gameObject.name);
      gcm.CallStatic("RegisterDevice");
    }

    bool timeout = false;
    float time = Time.realtimeSinceStartup;
    // Measured with realtimeSinceStartup, so the limit is unaffected by Time.timeScale.
    while (me.isRegistering == true) {
      if ((Time.realtimeSinceStartup - time) >= RegisterTimeout) {
        timeout = true;
        break;
      }
      yield return 0;
    }

    if (timeout == true) {
      CMNDebug.LogWarning("PushNotification deviceToken not found.");
      this.OnRegisterDevice(null);
    }
  }
  private void OnRegisterDevice(string registerId) {
    // Ignores a reply that arrives after the timeout has already reported null.
    if (me.isRegistering == false) {
      return;
    }
    // A null or empty id clears both the cached id and the saved key, leaving IsRegister false.
    if (string.IsNullOrEmpty(registerId) == true) {
      this.registerId = null;

      if (PlayerPrefs.HasKey("NoticeRegisterId") == true) {
        PlayerPrefs.DeleteKey("NoticeRegisterId");
      }
    } else {
      this.registerId = registerId;

      PlayerPrefs.SetString("NoticeRegisterId", this.registerId);
      PlayerPrefs.Save();
    }
    me.isRegistering = false;

    if (this.onRegisterDevice != null) {
      this.onRegisterDevice(this.registerId);
    }
  }
}
