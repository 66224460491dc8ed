// A plain stand-in for the Unity engine: values, maths, input, time, settings and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public class HideInInspector : Attribute
  {
  }

  public enum KeyCode
  {
    LeftArrow,
    RightArrow,
    Space
  }

  public struct Vector2
  {
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }
  }

  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }
  }

  public struct Color
  {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }

  public struct Keyframe
  {
    public float time;
    public float value;

    public Keyframe(float time, float value)
    {
      this.time = time;
      this.value = value;
    }
  }

  public class AnimationCurve
  {
    Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys)
    {
      this.keys = keys;
    }

    /// <summary>
    /// Unlike Unity, which eases between keys along their tangents, this stub interpolates linearly
    /// and holds the end values outside the keys. For keys (0,1), (1,1), (2,0), a time of 1.5 gives
    /// 0.5.
    /// </summary>
    public float Evaluate(float time)
    {
      for (int i = 1; i < keys.Length; i++)
      {
        if (time < keys[i].time)
        {
          return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
        }
      }
      return keys[keys.Length - 1].value;
    }
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;

    public static float Sqrt(float f)
    {
      return (float)Math.Sqrt(f);
    }

    public static float Tan(float f)
    {
      return (float)Math.Tan(f);
    }

    public static int FloorToInt(float f)
    {
      return (int)Math.Floor(f);
    }

    public static int Max(int a, int b)
    {
      return Math.Max(a, b);
    }

    public static float Lerp(float a, float b, float t)
    {
      return a + (b - a) * Math.Clamp(t, 0f, 1f);
    }
  }

  public static class Random
  {
    static System.Random random = new System.Random();

    public static float Range(float minInclusive, float maxInclusive)
    {
      return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }
  }

  public static class Input
  {
    public static bool GetKeyDown(KeyCode key)
    {
      return Player.pressed.Contains(key);
    }
  }

  public static class Time
  {
    /// <summary>
    /// Unity caps deltaTime at Time.maximumDeltaTime. Here it is the full real time since the last
    /// frame, including any wait for input.
    /// </summary>
    public static float deltaTime { get; internal set; }
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      Console.WriteLine(message);
    }
  }

  public static class Application
  {
    public static string dataPath = Environment.CurrentDirectory;

    public static void Quit()
    {
      Player.quit = true;
    }
  }

  public static class PlayerPrefs
  {
    static Dictionary<string, string> prefs = new Dictionary<string, string>();

    static string FilePath()
    {
      return Application.dataPath + "/PlayerPrefs.txt";
    }

    internal static void Load()
    {
      prefs.Clear();
      if (File.Exists(FilePath()))
      {
        foreach (string line in File.ReadAllLines(FilePath()))
        {
          string[] pair = line.Split('=');
          prefs[pair[0]] = pair[1];
        }
      }
    }

    /// <summary>
    /// Unity also writes prefs when the application quits; this stub writes them only on Save and
    /// reads them back only in Player.Start.
    /// </summary>
    public static void Save()
    {
      File.WriteAllLines(FilePath(), prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static bool HasKey(string key)
    {
      return prefs.ContainsKey(key);
    }

    public static int GetInt(string key)
    {
      return HasKey(key) ? int.Parse(prefs[key], CultureInfo.InvariantCulture) : 0;
    }

    public static float GetFloat(string key)
    {
      return HasKey(key) ? float.Parse(prefs[key], CultureInfo.InvariantCulture) : 0;
    }

    public static void SetInt(string key, int value)
    {
      prefs[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static void SetFloat(string key, float value)
    {
      prefs[key] = value.ToString(CultureInfo.InvariantCulture);
    }
  }

  public struct Resolution
  {
    public int width;
    public int height;
  }

  public static class Screen
  {
    public static Resolution currentResolution;
    public static int height;
  }

  public class Camera : Component
  {
    public static Camera main;
    public float orthographicSize = 5;
  }

  public class SpriteRenderer : Component
  {
    public Color color = new Color(1, 1, 1, 1);
  }
}
