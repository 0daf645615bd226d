/*
 * Lazily created singleton whose Log and LogError overloads pass their object or text straight to
 * Unity's Debug.Log and Debug.LogError. The Open property only stores a flag, and the mode
 * argument has no effect on what these methods print.
 */
using UnityEngine;

public class LogSystem
{
  /// singleton
  private static LogSystem s_Instance;

  protected LogSystem() { }


  public bool Open { get { return m_bOpen; } set { m_bOpen = value; } }
  protected bool m_bOpen;

  public static LogSystem Instance
  {
    get {
      if (s_Instance == null)
      {
        s_Instance = new LogSystem();
      }
      return s_Instance;
    }
  }

  public void Log(Object obj, string mode = null)
  {
    Debug.Log(obj);
  }

  public void Log(string info, string mode = null)
  {
    Debug.Log(info);
  }

  public void LogError(Object obj, string mode = null)
  {
    Debug.LogError(obj);
  }

  public void LogError(string info, string mode = null)
  {
    Debug.LogError(info);
  }

  public void AssertLog(bool assert, string info, string mode = null)
  {
  }

}
