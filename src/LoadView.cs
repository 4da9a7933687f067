/*
 * Loading screen. It advances the slider by 0.005 every frame, capped at 1, so at 60 fps it fills
 * in about 3.3 s. It also starts the async load of "MainGame" once the accumulated frame time
 * reaches 5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

public class LoadView : MonoBehaviour
{
	private void Start()
	{
		this.timeCounter = 0f;
	}

	private void Update()
	{
		// 计数器
		this.m_deltaTime += Time.deltaTime;
		
		// 5秒后开始载入其他场景
		if (this.m_deltaTime >= 5f)
		{
			// The scene load starts once, at 5 s; m_IsSceneLoad stops the 8 s branch from loading
			// it a second time.
			if (!this.m_IsOver)
			{
				this.m_IsOver = true;

				/* 开始载入“MainGame”场景 */
				if (!m_IsSceneLoad)
				{
					m_IsSceneLoad = true;

					Singleton<SceneManager>.Instance.LoadSceneAsync("MainGame");
				}
			}
			else
			{
				if (this.m_deltaTime >= 8f)
				{
					if (!m_IsSceneLoad)
					{
						m_IsSceneLoad = true;
						
						Singleton<SceneManager>.Instance.LoadSceneAsync("MainGame");
					}
				}
			}
			
			// The step is per frame, not per second, so the fill speed depends on the frame rate.
			this.mSlider.value += 0.005f;
			
			if (this.mSlider.value >= 1f)
			{
				this.mSlider.value = 1f;
			}
		}
		else
		{
			this.mSlider.value += 0.005f;
			
			if (this.mSlider.value >= 1f)
			{
				this.mSlider.value = 1f;
			}
		}
	}

	private bool m_IsOver;

	private bool m_IsSceneLoad;

	private float m_deltaTime;

	public Slider mSlider;

	private bool mIsLoad;

	private float timeCounter;
}
