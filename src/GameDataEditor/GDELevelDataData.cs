namespace GameDataEditor
{
    /// <summary>
    /// One level's row: its time limit, the scores for one, two and three stars, the money paid
    /// for each new star, the best stars so far, and whether it is unlocked.
    /// </summary>
    [System.Serializable]
    public class GDELevelDataData
    {
        public float Time;
        public float g1st;
        public float g2st;
        public float g3st;
        public int money;
        public int nowStars;
        public bool isunlcok;
    }
}
