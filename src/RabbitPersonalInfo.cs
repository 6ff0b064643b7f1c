/*
 * Shows a rabbit's name, level number and level progress bar; progress is shown as a fraction of 5
 * steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class RabbitPersonalInfo : MonoBehaviour {

    public Text m_rabbitName;
    public Image m_lvlProgress;
    public Text m_lvlText;

    public Vector3 LevelVisPosition
    {
        get { return m_lvlProgress.transform.position; }
    }
    public void SetUp(string rabbitName, int rabbitProgress, int rabbitLvl)
    {
        m_lvlText.text = rabbitLvl.ToString();
        m_rabbitName.text = rabbitName;

        // Division by 5.0f keeps the result fractional; for example, progress 3 fills 0.6 of the
        // bar.
        m_lvlProgress.fillAmount = rabbitProgress / 5.0f;
    }
}
