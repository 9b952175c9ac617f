/*
 * Holds four health bar colours and picks one from a current and maximum value, using flat bands
 * joined by linear blends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInterface_Variables : MonoBehaviour
{
  [Header("Health bar colors")]
  public Color fullHealthColor;
  public Color mediumFullHealthColor;
  public Color mediumLowHealthColor;
  public Color lowHealthColor;

  public Color barColor(float currentValue, float maxValue)
  {
        Color colour = new Color();

        // With maxValue 0 the ratio is infinite or NaN; both fail the < 82.5 test and fall through
        // to fullHealthColor.
        float percentageValue = (currentValue / maxValue) * 100;

        float lerpedTimer = 0;

        // Bands in percent: 82.5 or more is full, then a blend down to 72.5, flat mediumFull to
        // 55, a blend down to 45, flat mediumLow to 27.5, a blend down to 17.5, and low at or
        // below that.
        if (percentageValue < 82.5f)
        {
            if (percentageValue > 72.5f)
            {
                lerpedTimer = (82.5f - percentageValue) / (82.5f - 72.5f);
                colour = Color.Lerp(fullHealthColor, mediumFullHealthColor, lerpedTimer);
            }
            else if (percentageValue > 55.0f)
            {
                colour = mediumFullHealthColor;
            }
            else if (percentageValue > 45f)
            {
                // 50 of 100 gives 50 percent, so lerpedTimer is (55 - 50) / 10 = 0.5, halfway
                // between mediumFull and mediumLow.
                lerpedTimer = (55.0f - percentageValue) / (55.0f - 45.0f);
                colour = Color.Lerp(mediumFullHealthColor, mediumLowHealthColor, lerpedTimer);
            }
            else if (percentageValue > 27.5f)
            {
                colour = mediumLowHealthColor;
            }
            else if (percentageValue > 17.5f)
            {
                lerpedTimer = (27.5f - percentageValue) / (27.5f - 17.5f);
                colour = Color.Lerp(mediumLowHealthColor, lowHealthColor, lerpedTimer);
            }
            else
            {
                colour = lowHealthColor;
            }
        }
        else
        {
            colour = fullHealthColor;
        }

        return colour;
    }
}
