/*
 * Serializable payload bases; a response counts as successful only once response_code is 1.
 */
using System;

[Serializable]
public class RequestData_Base {}
[Serializable]
public class ResponseData_Base {
  public int response_code = -1;
  public bool isSuccess { get { return (response_code == 1); } }
}
