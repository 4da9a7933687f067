/*
 * Drives one ball. When it enters a trigger tagged "wall", it acts in one of three modes, checked
 * in this order: bump, color, or plain. A bump ball explodes, pushes nearby rigidbodies and
 * destroys the wall object. A color ball removes the trap's object and calls its search with the
 * trap's own color. A plain ball either calls search, if the colors match, or recolors the trap.
 * Every path through a wall hit ends by detaching and destroying the ball. setColor and changeSkin
 * choose the texture, and startMove destroys the ball after 3 seconds.
 */
using UnityEngine;

public class BallView : MonoBehaviour {

    /// <summary>
    /// Lets each sound effect play at most once per ball, even if several wall triggers fire before
    /// the deferred Destroy takes effect.
    /// </summary>
    private bool m_isFirst = true;
    /// <summary>
    /// Set by setColor. A plain ball compares it with the trap's getColor() to choose between
    /// search and changeColor.
    /// </summary>
    public int m_colorInd = 0;
    public int m_tp = 0;
    public MeshRenderer m_MeshRenderer;
    /// <summary>
    /// onColl checks this before m_isColor, so a ball with both flags set behaves as a bump ball.
    /// </summary>
    public bool m_isBump = false;
    public bool m_isColor = false;

	// Use this for initialization
	void Start () 
    {
        transform.parent.localEulerAngles = Vector3.zero;
	}

    /// <summary>
    /// tp 0 gives the bump texture with a shifted offset, and tp 1 gives the color texture. Any
    /// other value leaves the material untouched. The color is set to white so the texture is not
    /// tinted.
    /// </summary>
    public void changeSkin(int tp)
    {
        if (tp == 0)//爆炸球
        {
            m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/bump");
            m_MeshRenderer.material.color = Color.white;
            m_MeshRenderer.material.mainTextureOffset = new Vector2(0.16f,-0.13f);
        }
        else if (tp == 1)//判断球
        {
            m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/color");
            m_MeshRenderer.material.color = Color.white;
        }
    }

    /// <summary>
    /// Indices 0 to 5 map to ball1 to ball6; for example, setColor(2) loads ball3 and stores 2. Any
    /// other index keeps the old texture but still sets the layer and m_colorInd.
    /// </summary>
    public void setColor(int ind)
    {
        switch (ind)
        {
            case 0:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball1");
                break;
            case 1:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball2");
                break;
            case 2:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball3");
                break;
            case 3:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball4");
                break;
            case 4:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball5");
                break;
            case 5:
                m_MeshRenderer.material.mainTexture = ResourcesLoad.Load<Texture>("Texture/Ui/Game/ball6");
                break;
        }
        this.gameObject.layer = 9;
        m_colorInd = ind;
	}

    void showEnd()
    {
        transform.SetParent(null);
        Destroy(this.gameObject);
    }

    //移动策略
    public void startMove()
    {
        // Uses Invoke by method name, so renaming endMove would silently stop the 3-second
        // cleanup.
        Invoke("endMove",3);
    }

    void endMove()
    {
        // Destroy is deferred to the end of the frame. Detaching first removes the ball from its
        // parent's hierarchy at once.
        transform.SetParent(null);
        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update () 
    {



	}

    void OnTriggerEnter(Collider collider)
    {
        onColl(collider);
    }

    private void onColl(Collider collider)
    {
        // Colliders with any other tag are ignored, and the ball keeps living.
        if(collider.gameObject.tag == "wall")
        {
            if(m_isBump)
            {
                if (AppConst.m_isTest)
                {
                    MainMenuView.m_this.m_MainGameView.setTest();
                }

                AudioManager.PlayEffectAudio("tnt", false);
                GameObject tagGo = collider.gameObject;
                //播放爆炸特效，应该用方块当前位置		
                GameObject effGo = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Effect_Prefab/Prefab/BombEff"));
                effGo.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);
                effGo.transform.position = transform.position;
                // The effect takes only the yaw of the camera background, with pitch and roll at
                // zero.
                effGo.transform.rotation = Quaternion.Euler(0,MainMenuView.m_this.m_MainGameView.m_cameraBg.rotation.eulerAngles.y,0);

                //目前只播放一把短震动
                ControlsBase<AndroidControl>.Instance.PlayShock(100);


				// Every collider within radius 350 whose own object has a Rigidbody gets force
				// 2500 from the ball's position. The force falls off over that same radius.
				Collider[] mCols = Physics.OverlapSphere(transform.position, 350);
				foreach(Collider col in mCols)
				{
					Rigidbody rb = col.GetComponent<Rigidbody>();
					if(rb != null)
					{
						//模拟爆炸
						rb.AddExplosionForce(2500, transform.position, 350);
					}
				}

                // Deactivating the object hides it and takes it out of physics straight away,
                // before the deferred Destroy runs.
                tagGo.transform.gameObject.SetActive(false);
                tagGo.transform.SetParent(null);
                GameObject.Destroy(tagGo.transform.gameObject);
                
                // A trigger collider gives no collision response, so the ball stops pushing things
                // for the rest of the frame.
                gameObject.GetComponent<SphereCollider>().isTrigger = true;
                transform.SetParent(null);
                Destroy(this.gameObject);
            }
            else if(m_isColor)
            {
                if (m_isFirst)
                {
                    m_isFirst = false;
                    AudioManager.PlayEffectAudio("smash", false);
                }

                // Destroy is deferred, so the TrapView found here can still run search on the next
                // lines. Search uses the trap's own color, not m_colorInd.
                collider.gameObject.GetComponentInParent<TrapView>().gameObject.transform.SetParent(null);
                Destroy(collider.gameObject.GetComponentInParent<TrapView>().gameObject);
                collider.gameObject.GetComponentInParent<TrapView>().search(collider.gameObject.GetComponentInParent<TrapView>().getColor(), 0);
                gameObject.GetComponent<SphereCollider>().isTrigger = true;
                transform.SetParent(null);
                Destroy(this.gameObject);
            }
            else
            {
                // Equal colors clear through search. Unequal colors leave the trap in place,
                // recolored to the ball's color.
                if (collider.gameObject.GetComponentInParent<TrapView>().getColor() == m_colorInd)
                {
                    if (m_isFirst)
                    {
                        m_isFirst = false;
                        AudioManager.PlayEffectAudio("destroyed", false);
                    }

                    collider.gameObject.GetComponentInParent<TrapView>().search(m_colorInd,0);
                    gameObject.GetComponent<SphereCollider>().isTrigger = true;
                    transform.SetParent(null);
                    Destroy(this.gameObject);
                }
                else
                {
                    if (m_isFirst)
                    {
                        m_isFirst = false;
                        AudioManager.PlayEffectAudio("change", false);
                    }

                    collider.gameObject.GetComponentInParent<TrapView>().changeColor(m_colorInd);
                    gameObject.GetComponent<SphereCollider>().isTrigger = true;
                    transform.SetParent(null);
                    Destroy(this.gameObject);
                }
            }

        }

    }

    /// <summary>
    /// Forwards the shot to the main game view.
    /// </summary>
    public void clickshoot()
    {
        MainMenuView.m_this.m_MainGameView.clickShot();
    }


}
