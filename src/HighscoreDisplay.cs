/*
 * Each time it is enabled, shows the saved highscore from Data and spins the label; a highscore of
 * 0 clears the text and skips the spin.
 */
using TMPro;
using UnityEngine;

public class HighscoreDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text highscoreText;

    private void OnEnable()
    {
        int highscore = Data.Instance.highscore;
        if (highscore == 0)
        {
            highscoreText.text = string.Empty;
            return;
        }
        else
        {
            highscoreText.text = $"Your highscore\n{highscore}";
        }
        // 735 degrees on z is two full turns plus 15 degrees, over 2 seconds.
        iTween.RotateTo(gameObject, new Vector3(0, 0, 735), 2);
    }
}
