/// <summary>
/// The game's fixed data: the tower layouts and the rows of level data.
/// </summary>
public static class AppConst
{
    public static bool m_isTest = false;

    public class TrapInfo
    {
        public string m_ptname;     // trap group prefab under Prefab/MainGame/
        public string m_name;       // '|'-list of floor prefabs, used in turn
        public int m_rotatp;        // 1 no twist, 2 a steady twist, 3 every other floor turned
        public int m_num;           // blocks per floor
    }

    public class MissData
    {
        public int m_aniNums1;      // targets of the first five colours in play
        public int m_aniNums2;
        public int m_aniNums3;
        public int m_aniNums4;
        public int m_aniNums5;
        public int m_toolNumVal1;   // bomb blocks a level may deal
        public int m_toolNumVal2;   // lightning blocks a level may deal
        public int m_toolProbVal1;  // chance in % of a bomb block on each started floor
        public int m_toolProbVal2;
    }

    public static TrapInfo[] m_TrapInfo = new TrapInfo[]
    {
        new TrapInfo { m_ptname = "TrapGroup", m_name = "Trapfloor", m_rotatp = 2, m_num = 12 },
        new TrapInfo { m_ptname = "TrapGroup", m_name = "Trapfloor", m_rotatp = 3, m_num = 12 },
    };

    // Rows 0..50, read by level: targets grow by one every two levels, tools every ten.
    public static MissData[] m_MissData = makeMissData();

    private static MissData[] makeMissData()
    {
        MissData[] rows = new MissData[51];
        for (int i = 0; i < rows.Length; i++)
        {
            int num = 4 + i / 2;
            rows[i] = new MissData
            {
                m_aniNums1 = num,
                m_aniNums2 = num,
                m_aniNums3 = num,
                m_aniNums4 = num,
                m_aniNums5 = num,
                m_toolNumVal1 = 1 + i / 10,
                m_toolNumVal2 = 1 + i / 10,
                m_toolProbVal1 = 20,
                m_toolProbVal2 = 20,
            };
        }
        return rows;
    }
}
