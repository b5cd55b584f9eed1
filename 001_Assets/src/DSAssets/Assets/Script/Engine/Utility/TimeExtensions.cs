/*
 * On first use, creates a persistent object that copies Time.realtimeSinceStartup into a property
 * in Awake and every Update, so readers get the latest frame's value.
 */
using UnityEngine;

namespace Jallalio
{
  public class TimeExMainThreadSingleton : MonoBehaviour
  {
    static TimeExMainThreadSingleton instance;

    public static TimeExMainThreadSingleton Instance
    {
      get
      {
        // AddComponent runs Awake at once, which sets instance, so the return is not null.
        if (instance == null)
        {
          GameObject runner = new GameObject("TimeExMainThreadSingleton");
          runner.AddComponent<TimeExMainThreadSingleton>();
        }
        return instance;
      }
    }

    public float realtimeSinceStartup { get; private set; }

    void Awake()
    {
      instance = this;
      DontDestroyOnLoad(this.gameObject);
      realtimeSinceStartup = Time.realtimeSinceStartup;
    }

    void Update()
    {
      // thread safe
      realtimeSinceStartup = Time.realtimeSinceStartup;
    }
  }
}
