using UnityEngine;

/// <summary>
/// Sits on a level's mission trigger and holds what GameManager needs to start the mission. The
/// bus entering the trigger starts it.
/// </summary>
public class LevelInfo : MonoBehaviour
{
    public string objectiveText;
    public LevelType levelType;
    public float levelTime;
    public GameObject objectivePoint;
    public GameObject enemiesParent;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameManager.instance.LoadLevel(this);
        }
    }
}
