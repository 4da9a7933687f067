/*
 * Builds a tall stack of block floors for the current level and releases the floors one at a time
 * as play goes on. initTrap creates the first floors. It also sets the tool stock and odds from
 * mission data and sends a per-colour block count to the game view. addEnd then hides every block
 * model and calls changeColor repeatedly so the top floors start falling. Each changeColor
 * releases the floor at m_ind, may give one of its blocks a tool, and freezes the next floor in
 * place. When a floor reports its removal through delFloor, one floor is appended at the bottom,
 * the next one is released and the camera moves down.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
public class TrapGroupView : MonoBehaviour
{
    public Transform m_trapBg;
    /// <summary>
    /// Floors in creation order, top first. m_ind indexes into this list. Entries are never
    /// removed, so deleted floors stay listed with m_isDel set.
    /// </summary>
    List<TrapfloorView> m_floors;
    /// <summary>
    /// Row of AppConst.m_TrapInfo that gives the floor prefab names and the rotation type; it must
    /// be set before initTrap runs.
    /// </summary>
    public int m_trapInd;
    /// <summary>
    /// Count of floors created so far. It sets each new floor's m_floorInd, its height and its
    /// rotation step.
    /// </summary>
    int m_floorNums;

    /// <summary>
    /// Tool stock left for this level. Tool 1 gives a block the fire effect and a blast on break;
    /// tool 2 gives the lightning clear. addTool only places a tool while its stock is above zero.
    /// </summary>
    int m_tool1num; 
    int m_tool2num; 
    /// <summary>
    /// Chance in percent that a released floor gets each tool. A value of 100 or more also places
    /// one tool during initTrap.
    /// </summary>
    int m_tool1pval; 
    int m_tool2pval;

    /// <summary>
    /// Floor prefab names, used in turn through m_trapNameInd, which wraps to 0 after the last one.
    /// </summary>
    List<string> m_trapName = new List<string>();

    int m_trapNameInd;
	// Use this for initialization
	void Start () {

    }
    /// <summary>
    /// Floor i sits at local y = tmpy - 4.5*i, so with the normal start of 30.1, floor 0 is at 30.1
    /// and floor 9 at about -10.4. All blocks start kinematic and without gravity but with their
    /// models shown.
    /// </summary>
    public void initTrap()
    {
        m_ind = 0;
        m_floorNums = 0;

        m_floors = new List<TrapfloorView>();

        int tmprp = AppConst.m_TrapInfo[m_trapInd].m_rotatp;
        string tmpname = AppConst.m_TrapInfo[m_trapInd].m_name;

        // A name such as "A|B" gives two prefabs that alternate floor by floor.
        string[] tmparr = tmpname.Split('|');
        for (int i = 0; i < tmparr.Length; i++)
        {
            m_trapName.Add(tmparr[i]);
        }

        string tmpname1 = m_trapName[m_trapNameInd];
        m_trapNameInd++;
        if (m_trapNameInd >= m_trapName.Count)
        {
            m_trapNameInd = 0;
        }

        // Missions 0 to 49 read their tool data from the table. Later missions use a fixed stock
        // of 2 per tool at 20 percent.
        int tmpmiss = Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd;
        if (tmpmiss < 50)
        {
            m_tool1num = AppConst.m_MissData[tmpmiss].m_toolNumVal1;
            m_tool2num = AppConst.m_MissData[tmpmiss].m_toolNumVal2;
            m_tool1pval = AppConst.m_MissData[tmpmiss].m_toolProbVal1;
            m_tool2pval = AppConst.m_MissData[tmpmiss].m_toolProbVal2;
        }
        else
        {
            m_tool1num = 2;
            m_tool2num = 2;
            m_tool1pval = 20;
            m_tool2pval = 20;
        }

        m_floorNums = 0;
        // Test mode builds 42 floors from a higher start so the whole level exists at once. Normal
        // play starts with 10 floors and adds the rest through addTrap.
        int tmpcount = 10;
        float tmpy = 30.100002f;
        if (AppConst.m_isTest)
        {
            tmpcount = 42;
            tmpy = 176.3f;
        }
        for (int i=0;i < tmpcount;i++)
        {
            tmpname1 = m_trapName[m_trapNameInd];
            m_trapNameInd++;
            if (m_trapNameInd >= m_trapName.Count)
            {
                m_trapNameInd = 0;
            }
            GameObject trap = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + tmpname1));
            trap.transform.SetParent(m_trapBg);
            trap.transform.localPosition = new Vector3(0, tmpy - 4.5f * i, 0);
            trap.transform.localScale = new Vector3(1,1,1);
            trap.transform.localEulerAngles = Vector3.zero;
            m_floors.Add(trap.GetComponent<TrapfloorView>());
            trap.GetComponent<TrapfloorView>().m_floorInd = m_floorNums;
            trap.GetComponent<TrapfloorView>().m_TrapGroupView = this;

            // m_floorNums is raised before the rotation is set. With type 2, floor 0 turns 15
            // degrees, floor 1 turns 30, and so on. Type 3 turns odd-indexed floors by 22.5
            // degrees, and type 1 leaves floors unturned.
            m_floorNums++;

            if (tmprp == 1)
            {

            }
            else if (tmprp == 2)
            {
                trap.transform.localRotation = Quaternion.Euler(0, 15 * m_floorNums, 0);
            }
            else if (tmprp == 3)
            {
                trap.transform.localRotation = Quaternion.Euler(0, (m_floorNums % 2 == 0) ? 22.5f : 0, 0);
            }
           

        }


        // Collected before any tool is placed. The array covers every block under this object.
        TrapView[] tmptrap = this.gameObject.GetComponentsInChildren<TrapView>();

        // A sure tool goes on a random block among the first six floors, at block index 0 to 11 of
        // that floor. This needs at least six floors with twelve blocks each.
        if(m_tool1pval >= 100)
        {
            int tmpfloorind = UnityEngine.Random.Range(0, 6);
            int tmptrapInd = UnityEngine.Random.Range(0, 12);
            addTool(1, m_floors[tmpfloorind].GetComponentsInChildren<TrapView>()[tmptrapInd]);

        }


        if (m_tool2pval >= 100)
        {
            int tmpfloorind = UnityEngine.Random.Range(0, 6);
            int tmptrapInd = UnityEngine.Random.Range(0, 12);
            addTool(2, m_floors[tmpfloorind].GetComponentsInChildren<TrapView>()[tmptrapInd]);
        }

        // One counter per colour index 0 to 5, matching the six models TrapView can spawn.
        int[] arr = new int[6];
        for (int i = 0; i < tmptrap.Length; i++)
        {
            tmptrap[i].init();
            tmptrap[i].m_TrapGroupView = this;
            tmptrap[i].GetComponent<Rigidbody>().isKinematic = true;
            tmptrap[i].GetComponent<Rigidbody>().useGravity = false;
            tmptrap[i].initColor(true);

            arr[tmptrap[i].getColor()]++;
        }

        MainMenuView.m_this.m_MainGameView.setFloors(0, 0, arr);
    }

    /// <summary>
    /// Hides the model of every block on every listed floor. addEnd uses this so that models appear
    /// only when setTp runs on their released floor.
    /// </summary>
    void initColor()
    {
        for (int i = 0; i < m_floors.Count;i++)
        {
            TrapView[] tmptrap = m_floors[i].GetComponentsInChildren<TrapView>();
            foreach (TrapView tmp in tmptrap)
            {
                tmp.initColor(false);
            }
        }

    }

    /// <summary>
    /// Places tool ind (1 or 2) on the block and takes one from that tool's stock. With the stock
    /// at zero, or any other ind, nothing happens. Stock is spent even when the block already holds
    /// that tool.
    /// </summary>
    void addTool(int ind, TrapView trap)
    {
        if (ind == 1)
        {
            if(m_tool1num >0)
            {
                m_tool1num--;
                trap.setToolTp(1);
            }
        }
        else if (ind == 2)
        {
            if (m_tool2num > 0)
            {
                m_tool2num--;
                trap.setToolTp(2);
            }
        }
    }

    /// <summary>
    /// Appends one floor below the lowest at y = 30.1 - 4.5*m_floorNums; for example, the 11th
    /// floor (m_floorNums 10) goes at about -14.9. Does nothing in test mode, where initTrap
    /// already built every floor, or after the game has ended.
    /// </summary>
    void addTrap()
    {
        if (AppConst.m_isTest)
        {
            return;
        }
        if (MainMenuView.m_this.m_MainGameView.m_isEnd)
        {
            return;
        }
        int tmprp = AppConst.m_TrapInfo[m_trapInd].m_rotatp;


        string tmpname = m_trapName[m_trapNameInd];
        m_trapNameInd++;
        if (m_trapNameInd >= m_trapName.Count)
        {
            m_trapNameInd = 0;
        }

        float tmpy = 30.100002f;

        if (AppConst.m_isTest)
        {
            tmpy = 86f;
        }
        GameObject trap = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + tmpname));
        trap.transform.SetParent(m_trapBg);
        trap.transform.localPosition = new Vector3(0, tmpy - 4.5f * m_floorNums, 0);
        trap.transform.localScale = new Vector3(1, 1, 1);

        m_floors.Add(trap.GetComponent<TrapfloorView>());
        trap.GetComponent<TrapfloorView>().m_floorInd = m_floorNums;
        trap.GetComponent<TrapfloorView>().m_TrapGroupView = this;

        m_floorNums++;


        if (tmprp == 1)
        {

        }
        else if(tmprp == 2)
        {
            trap.transform.localRotation = Quaternion.Euler(0, 15 * m_floorNums, 0);
        }
        else if(tmprp == 3)
        {
            trap.transform.localRotation = Quaternion.Euler(0, (m_floorNums % 2 == 0)  ? 22.5f :0, 0);
        }

        // New blocks get fresh colours, start hidden, and stay kinematic without gravity until
        // changeColor releases their floor.
        TrapView[] tmptrap = trap.GetComponentsInChildren<TrapView>();
        for (int i = 0; i < tmptrap.Length; i++)
        {
            tmptrap[i].init();
            tmptrap[i].m_TrapGroupView = this;
            tmptrap[i].initColor(false);

        }
       
    }
    /// <summary>
    /// Index of the next floor that changeColor will release; it only grows.
    /// </summary>
    int m_ind;
    public void testStart()
    {
        if (AppConst.m_isTest)
        {
            TrapView[] tmptrap = this.gameObject.GetComponentsInChildren<TrapView>();
            for (int i = 0; i < tmptrap.Length; i++)
            {
                tmptrap[i].setTest(true);
            }
        }
    }

    /// <summary>
    /// Releases the floor at m_ind: starts it, rolls for tools, and turns its blocks into dynamic
    /// bodies with models shown. It then advances m_ind and freezes the floor that is now next,
    /// clearing its velocity.
    /// </summary>
    void changeColor()
    {
        if(MainMenuView.m_this.m_MainGameView.m_isEnd)
        {
            return;
        }
        // Stops once every floor has been released. The null test also catches floors that Unity
        // has destroyed.
        if (m_ind > m_floors.Count - 1 || m_floors[m_ind] == null)
            return;

        TrapView[] tmptrap = m_floors[m_ind].GetComponentsInChildren<TrapView>();
        m_floors[m_ind].startView();
        if (tmptrap.Length > 0)
        {
            if(m_tool1num >0)
            {
                // tmp is almost always 0 to 99, and a tool lands when tmp <= pval. With pval 20,
                // about 21 percent of released floors get the tool while stock remains. One random
                // block of the floor receives it.
                int tmp = (int)(UnityEngine.Random.value * 100);
                if(tmp <= m_tool1pval)
                {
                    int tmpind = UnityEngine.Random.Range(0, tmptrap.Length);
                    addTool(1, tmptrap[tmpind]);
                }
            }

            if (m_tool2num > 0)
            {
                int tmp = (int)(UnityEngine.Random.value * 100);
                if (tmp <= m_tool2pval)
                {
                    int tmpind = UnityEngine.Random.Range(0, tmptrap.Length);
                    addTool(2, tmptrap[tmpind]);
                }
            }

            // setTp(false) shows the model, marks the block as searchable and puts it on layer 22.
            // The body is set dynamic both before and after that call, and its BoxCollider is
            // switched on. In test mode, setTest(false) then makes it kinematic again.
            for (int i = 0; i < tmptrap.Length; i++)
            {
                tmptrap[i].m_TrapGroupView = this;
                tmptrap[i].GetComponent<Rigidbody>().isKinematic = false;
                tmptrap[i].GetComponent<Rigidbody>().useGravity = true;
                tmptrap[i].setTp(false);
                tmptrap[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                tmptrap[i].GetComponent<Rigidbody>().useGravity = true;
                tmptrap[i].GetComponent<Rigidbody>().isKinematic = false;

                tmptrap[i].GetComponent<BoxCollider>().enabled = true;

                if (AppConst.m_isTest)
                {
                    tmptrap[i].setTest(false);
                }
            }
        }

        m_ind++;
        // When the released floor was the last one, that same floor is frozen and the method
        // returns with m_ind equal to the floor count. Later calls then stop at the guard until
        // addTrap appends a floor.
        if (m_ind > m_floors.Count - 1)
        {
            tmptrap = m_floors[m_ind - 1].GetComponentsInChildren<TrapView>();

            for (int i = 0; i < tmptrap.Length; i++)
            {
                tmptrap[i].GetComponent<BoxCollider>().enabled = true;
                tmptrap[i].m_TrapGroupView = this;
                tmptrap[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
                tmptrap[i].GetComponent<Rigidbody>().useGravity = false;
                tmptrap[i].gameObject.layer = 22;
                tmptrap[i].GetComponent<Rigidbody>().isKinematic = true;
                tmptrap[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }
            return;
        }

        // The floor below the released one is held kinematic without gravity so it stays in place
        // until its turn comes.
        tmptrap = m_floors[m_ind].GetComponentsInChildren<TrapView>();

        for (int i = 0; i < tmptrap.Length; i++)
        {
            tmptrap[i].GetComponent<BoxCollider>().enabled = true;
            tmptrap[i].m_TrapGroupView = this;
            tmptrap[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
            tmptrap[i].GetComponent<Rigidbody>().useGravity = false;
            tmptrap[i].gameObject.layer = 22;
            tmptrap[i].GetComponent<Rigidbody>().isKinematic = true;
            tmptrap[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
        
    }

    List<int> m_indList = new List<int>();
    /// <summary>
    /// Picks a random colour among modelled blocks on started, undeleted floors. Each block counts
    /// once, so colours with more blocks are likelier: colours [2, 2, 5] give 2 two times in three.
    /// Returns 0 when no such block exists.
    /// </summary>
    public int getActColorInd()
    {
        int tmpret = 0;
        m_indList.Clear();
        for (int i = 0; i < m_floors.Count; i++)
        {
            if (m_floors[i] != null && !m_floors[i].m_isDel && m_floors[i].m_isStart)
            {
                TrapView[] tmptrap = m_floors[i].GetComponentsInChildren<TrapView>();
                for (int j = 0; j < tmptrap.Length; j++)
                {
                    if (tmptrap[j].m_TrapAnimalView != null)
                    {
                        m_indList.Add(tmptrap[j].getColor());
                    }
                }
            }
        }

        if (m_indList.Count >0)
        {
            tmpret = m_indList[UnityEngine.Random.Range(0, m_indList.Count)];
        }

        return tmpret;
    }

    /// <summary>
    /// Blocks whose model has m_ind equal to ind play doWait, and every other modelled block on
    /// started, undeleted floors plays doStop. The match uses the model's m_ind, not the block's
    /// colour index.
    /// </summary>
    public void setActColor(int ind)
    {
        for (int i = 0; i < m_floors.Count; i++)
        {
            if (m_floors[i] != null && !m_floors[i].m_isDel && m_floors[i].m_isStart)
            {
                TrapView[] tmptrap = m_floors[i].GetComponentsInChildren<TrapView>();
                for (int j = 0; j < tmptrap.Length; j++)
                {
                    if (tmptrap[j].m_TrapAnimalView != null)
                    {
                        if (tmptrap[j].m_TrapAnimalView.m_ind == ind)
                        {
                            tmptrap[j].m_TrapAnimalView.doWait();
                        }
                        else
                        {
                            tmptrap[j].m_TrapAnimalView.doStop();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls lightClear on every block of colour m_lightInd on started, undeleted floors. Each
    /// floor's block array is taken before its calls, so blocks removed along the way do not
    /// disturb the loop.
    /// </summary>
    void doLight()
    {
        m_isLight = false;
        for (int i = 0; i < m_floors.Count; i++)
        {
            if (m_floors[i] != null && !m_floors[i].m_isDel && m_floors[i].m_isStart)
            {
                TrapView[] tmptrap = m_floors[i].GetComponentsInChildren<TrapView>();
                for (int j = 0; j < tmptrap.Length; j++)
                {
                    if(tmptrap[j].getColor() == m_lightInd)
                    {
                        tmptrap[j].lightClear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set by setLightClear and cleared at the start of doLight. m_lightInd holds the colour to
    /// clear.
    /// </summary>
    bool m_isLight;
    int m_lightInd;
    /// <summary>
    /// Called by a block that holds tool 2 when it breaks in search.
    /// </summary>
    public void setLightClear(int ind)
    {
        if (m_isLight)
            return;
        m_isLight = true;
        m_lightInd = ind;
        doLight();
    }

    /// <summary>
    /// Hides all models, points every block at this group, then releases floors from the top.
    /// Normal play makes 9 changeColor calls, so of the 10 start floors, floors 0 to 8 fall and
    /// floor 9 is held. Test mode makes one call per block less one, and changeColor's guard
    /// absorbs the extra calls.
    /// </summary>
    public void addEnd()
    {
        initColor();

        TrapView[] tmptrap = this.gameObject.GetComponentsInChildren<TrapView>();
        for (int i = 0; i < tmptrap.Length; i++)
        {
            tmptrap[i].m_TrapGroupView = this;
        }
        if (AppConst.m_isTest)
        {
            for (int i = 0; i < tmptrap.Length-1; i++)
            {
                changeColor();
            }
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                changeColor();
            }
        }
       
    }

    public void delTrap()
    {
    }

    public void addFloor()
    {
    }

    /// <summary>
    /// Only a listed floor counts, and m_isDel makes repeated reports for the same floor do
    /// nothing. Each accepted report adds one floor at the bottom, releases the next floor and
    /// lowers the camera.
    /// </summary>
    public void delFloor(TrapfloorView floor)
    {
        if (m_floors.Contains(floor))
        {
            if (!floor.m_isDel)
            {
                floor.m_isDel = true;
                addTrap();
                changeColor();

                MainMenuView.m_this.m_MainGameView.downCamera();
            }
        }
          
    }


	// Update is called once per frame
	void Update () {
	
	}
}
