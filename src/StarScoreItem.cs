using UnityEngine;

/// <summary>
/// Three star lights, each lit once the score reaches that star's score.
/// </summary>
public class StarScoreItem : MonoBehaviour
{
    public GameObject[] starLights;
    public float[] starScores;

    public void SetStartPosition(float s1, float s2, float s3)
    {
        starScores = new float[] { s1, s2, s3 };
        foreach (GameObject light in starLights)
        {
            light.SetActive(false);
        }
    }

    /// <summary>
    /// Lights the stars the score reaches, and answers whether one was newly lit.
    /// </summary>
    public bool FreshStarShow(float score)
    {
        bool newStar = false;
        for (int i = 0; i < starLights.Length; i++)
        {
            if (score >= starScores[i] && !starLights[i].activeSelf)
            {
                starLights[i].SetActive(true);
                newStar = true;
            }
        }
        return newStar;
    }
}
