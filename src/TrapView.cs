/*
 * One block of a floor, owning a coloured model child chosen by colour index, an optional tool
 * effect, its physics state and a list of touching neighbours. init spawns a model in a colour
 * from GameManager. The floor group later shows it and makes it fall through setTp, which also
 * sets m_isInit so that search will accept the block. search breaks a block of the matching
 * colour, fires its tool, scores, and recurses into m_list, which TrapViewfw fills from trigger
 * contacts. changeColor swaps the model after a delay, and lightClear removes the block with a
 * lightning effect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TrapView : MonoBehaviour
{
    /// <summary>
    /// Model prefab names indexed by colour 0 to 5. m_colorInd stays -1 until a model is spawned.
    /// </summary>
    static string[] TrapNames = new string[]{"TrapA",
"TrapB",
"TrapC",
"TrapD",
"TrapE",
"TrapF"};
    /// <summary>
    /// Set only by setTp. search ignores blocks where it is still false, so hidden blocks on
    /// unreleased floors cannot break.
    /// </summary>
    bool m_isInit;

    public TrapViewfw m_trapfw;

    public TrapfloorView m_TrapfloorView;
    public TrapGroupView m_TrapGroupView;

    int m_colorInd = -1;
    /// <summary>
    /// Tool held: 0 is none, 1 is fire with a blast on break, 2 is lightning that clears its colour
    /// on break.
    /// </summary>
    int m_toolInd;

    public TrapAnimalView m_TrapAnimalView;
    public bool m_isDel;
    /// <summary>
    /// Touching blocks, added by TrapViewfw triggers and never removed here. Destroyed entries are
    /// skipped in search by the null test.
    /// </summary>
    public List<TrapView> m_list = new List<TrapView>();
    public bool m_isDown;

	// Use this for initialization
	void Start () {
		
	}
    /// <summary>
    /// Needs a Rigidbody on this object. The body starts frozen and a model of a random colour is
    /// spawned.
    /// </summary>
    public void init()
    {
        m_trapfw = this.gameObject.GetComponentInChildren<TrapViewfw>();
        this.gameObject.GetComponent<Rigidbody>().useGravity = false;
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        setColor();
    }

    /// <summary>
    /// The model becomes a child at zero offset and starts in its stop animation. Its colour index
    /// is recorded for getColor and search.
    /// </summary>
    void setColor()
    {
        int tmpcoor = Util.Singleton<GameManager>.Instance.getColorInd();
        GameObject trap = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + TrapNames[tmpcoor]));
        trap.transform.SetParent(this.transform);
        trap.transform.localPosition = Vector3.zero;
        trap.transform.localEulerAngles = Vector3.zero;
        trap.transform.localScale = Vector3.one;
        m_TrapAnimalView = trap.GetComponent<TrapAnimalView>();
        m_colorInd = tmpcoor;
        m_TrapAnimalView.doStop();
    }

    /// <summary>
    /// Asking for the tool already held does nothing, so no second effect is attached. A different
    /// tool adds its own effect child without removing the earlier one.
    /// </summary>
    public void setToolTp(int ind)
    {
        if (m_toolInd == ind)
            return;
        m_toolInd = ind;
        if(m_toolInd == 1)
        {
            GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/fire"));
            eff.transform.SetParent(this.transform);
            eff.transform.localPosition = Vector3.zero;
            eff.transform.localEulerAngles = Vector3.zero;
            eff.transform.localScale = Vector3.one;
        }
        else if(m_toolInd == 2)
        {
            GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/lighting"));
            eff.transform.SetParent(this.transform);
            eff.transform.localPosition = Vector3.zero;
            eff.transform.localEulerAngles = Vector3.zero;
            eff.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Destroys the current model at once and plays a change effect in the shared effect layer.
    /// After 0.5 s it spawns the model for colour ind and makes the block visible and dynamic
    /// through setTp(false); the effect is removed 1.5 s later. Until the delay ends,
    /// m_TrapAnimalView is null and getColor still returns the old colour.
    /// </summary>
    public void changeColor(int ind)
    {
        if(m_TrapAnimalView != null)
        {
            m_TrapAnimalView.transform.SetParent(null);
            GameObject.Destroy(m_TrapAnimalView.gameObject);
            m_TrapAnimalView = null;
        }

        GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/changecolor"));
        eff.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);
        eff.transform.position = this.transform.position;
        eff.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            // A block broken or cleared meanwhile gets no new model.
            if (this == null)
            {
                return;
            }
            GameObject tmptrap = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + TrapNames[ind]));
            tmptrap.transform.SetParent(this.transform);
            tmptrap.transform.localPosition = Vector3.zero;
            tmptrap.transform.localEulerAngles = Vector3.zero;
            tmptrap.transform.localScale = Vector3.one;
            m_TrapAnimalView = tmptrap.GetComponent<TrapAnimalView>();
            m_colorInd = ind;
            m_TrapAnimalView.doStop();
            setTp(false);
            return;
        });
        seq.AppendInterval(1.5f);
        seq.AppendCallback(() =>
        {
            eff.transform.SetParent(null);
            GameObject.Destroy(eff);
            return;
        });
    }

    /// <summary>
    /// Only false acts, hiding the model; true leaves it unchanged. m_TrapAnimalView must be set.
    /// </summary>
    public void initColor(bool isShow)
    {
        if (!isShow)
        {
            m_TrapAnimalView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// isBt true keeps the body frozen, and false drops it under gravity. Either way the model is
    /// shown, the block moves to layer 22 and becomes searchable. If its colour matches the current
    /// ball colour, the model plays doWait.
    /// </summary>
    public void setTp(bool isBt)
    {
        m_TrapAnimalView.gameObject.SetActive(true);
        m_isInit = true;

        this.gameObject.layer = 22;
        if (!isBt)
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = true;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = false;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }

        if (MainMenuView.m_this.m_MainGameView.m_ballInd == m_colorInd)
        {
            m_TrapAnimalView.doWait();
        }
    }

    public int getColor()
    {
        return m_colorInd;
    }

    /// <summary>
    /// Plays a lightning effect turned 90 degrees about y from the block and removes it after 1.5
    /// s, then marks the block deleted and destroys it. Unlike search, it adds no score, reports no
    /// break and does not spread to neighbours.
    /// </summary>
    public void lightClear()
    {
        GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/LightningStrike"));
        eff.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);
        eff.transform.position = this.transform.position;
        eff.transform.localScale = new Vector3(5, 5, 5);
        eff.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y + 90, this.transform.rotation.eulerAngles.z);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1.5f);
        seq.AppendCallback(() =>
        {
            eff.transform.SetParent(null);
            GameObject.Destroy(eff);
            return;
        });
        m_isDel = true;
        this.transform.SetParent(null);
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Breaks this block and spreads to touching blocks of colour ind; num counts the breaks in
    /// the chain so far, and the count after this block's spread is returned.
    /// </summary>
    public int search(int ind, int num)
    {
        // Each block breaks at most once per chain. m_isDel is set before the recursion, so
        // neighbours that list each other do not loop back.
        if (m_isDel || m_colorInd != ind || this.transform == null || !m_isInit)
            return num;

        if(m_toolInd == 1)
        {
            AudioManager.PlayEffectAudio("tnt");
            GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Effect_Prefab/Prefab/BombEff"));
            eff.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);

            eff.transform.position = this.transform.position;
            eff.transform.rotation = Quaternion.Euler(0, MainMenuView.m_this.m_MainGameView.m_cameraBg.rotation.eulerAngles.y, 0);

            ControlsBase<AndroidControl>.Instance.PlayShock(100);

            // Every Rigidbody within 60 units is pushed away from this block with force 2500,
            // falling off across that radius.
            Collider[] ctrs = Physics.OverlapSphere(this.transform.position, 60f);
            foreach (Collider nearbyObject in ctrs)
            
            {
                Rigidbody rigidbody = nearbyObject.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    rigidbody.AddExplosionForce(2500f, this.transform.position, 60f);
                }
            }
        }
        else if(m_toolInd == 2)
        {
            // Clears every block of this colour on started floors through the group.
            m_TrapGroupView.setLightClear(m_colorInd);
        }

        m_isDel = true;
        // Destroy takes effect at the end of the frame, so this.transform is still usable below
        // for placing effects.
        this.transform.SetParent(null);
        GameObject.Destroy(this.gameObject);

        MainMenuView.m_this.m_MainGameView.breakTrap(m_colorInd);
        ControlsBase<AndroidControl>.Instance.PlayShock(50);
        MainMenuView.m_this.m_MainGameView.addScore(1);
        num++;
        // num is counted after this break, so feather bursts show for breaks 1 to 4 and then only
        // every fourth: 8, 12, 16 and so on.
        if (num <= 4 || num % 4 == 0)
        {
            GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/featherblast"));
            eff.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);
            eff.transform.position = this.transform.position;
            eff.transform.localScale = new Vector3(1, 1, 1);
            float x = Random.value * 360;
            float y = Random.value * 360;
            float z = Random.value * 360;
            eff.transform.localRotation = Quaternion.Euler(new Vector3(x, y,z));
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(3f);
            seq.AppendCallback(() =>
            {
                eff.transform.SetParent(null);
                GameObject.Destroy(eff);
                return;
            });
        }

        // Recursion depth grows with the chain length; each break raises num by one.
        for (int i=0;i < m_list.Count;i++)
        {
            if(m_list[i] != null)
            {
                // Each neighbour's returned count feeds the next. For example, if this break makes
                // num 1 and the first neighbour's chain adds 3, the second neighbour starts from
                // 4.
                num = m_list[i].search(ind,num);
            }
        }
        return num;
    }

    /// <summary>
    /// true lets the body fall and false freezes it; only test-mode code calls this.
    /// </summary>
    public void setTest(bool isStart)
    {
        if (isStart)
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = true;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = false;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
