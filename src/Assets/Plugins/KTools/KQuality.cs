using System;
using UnityEngine;

public static class KQuality {
  public enum QualityEnum {
    Low,
    High,
    Fine
  }

  private const string Key = "Quality";

  public static event Action<QualityEnum> QualityChangeEvent;

  public static QualityEnum Quality {
    get { return (QualityEnum)PlayerPrefs.GetInt(Key, (int)QualityEnum.High); }
    set {
      if (value == Quality) {
        return;
      }
      PlayerPrefs.SetInt(Key, (int)value);
      if (QualityChangeEvent != null) {
        QualityChangeEvent(value);
      }
    }
  }
}
