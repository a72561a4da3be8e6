using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Button that grows while pressed, shrinks on release, then sends its function message and target
/// actions and blocks further clicks for WaitForSeconds.
/// </summary>
public class xUIBtn : MonoBehaviour
{
	/// <summary>
	/// Static flag shared by every button: true from press until release.
	/// </summary>
	public static bool bUIDown = false;

	[Serializable]
	public class init_target
	{
		//클릭했을 때 보낼 액션 종류
		public GameObject Target;
		public ClickAction action;
		public int value;

		public init_target()
		{
			this.Target = null;
			this.action = ClickAction.Show;
			this.value = 1;
		}
	}
	public enum State : int
	{
		HIDE = -2,
		DEAD = -1,
		IDLE = 0,
		DOWN = 1,
		UP = 2,
		HOVER = 3
	}
	public GameObject FunctionTarget; //클릭했을 때 호출할 펑션을 갖고있을 오브젝트 지정
	public string FunctionName = "onClick";	//클릭했을 때 호출할 펑션명
	public init_target[] action_target;

	public float size_max = 1.1f; //클릭시 사이즈 최대
	public float size_min = 1f;	//클릭시 사이즈 최소
	public float size_time = 0.2f;	//클릭시 사이즈 변경되는 시간

	private bool bDead = false; //펑션 호출 유무
	private bool bDown = false;	//버튼이 눌렸는지 유무
	private bool isDownAnimating = false;
	private bool isUpAnimating = false;
	private float sub_size = 0f;	//최대시이즈 - 최소사이즈
	private float size_rate = 0f;	//초당 사이즈 조절 정도

	public float WaitForSeconds = 1.0f;
	bool bShow = true;
	/// <summary>
	/// Cleared when the click fires and set again by DoWait.
	/// </summary>
	bool bAvailable = true;	//다음 버튼이 동작 가능한지 아닌지 설정

	void DoFunction()
	{
		if (this.FunctionName.Length == 0)
			return;

		//펑션을 호출할 오브젝트가 지정되지 않았다면
		if (this.FunctionTarget == null)
		{
			// With no target the message goes to this object, with the button GameObject as the
			// argument.
			this.SendMessage(this.FunctionName, this.gameObject,SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			this.FunctionTarget.SendMessage(this.FunctionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	void DoTargetAction()
	{
		if (this.action_target == null)
			return;

		foreach(init_target info in this.action_target)
		{
			if (info.Target == null)
			{
				// A missing target falls back to the parent and is stored; with no parent, this
				// entry and all the rest are skipped.
				if(transform.parent != null)
				{
					//부모에게 적용시킴
					info.Target = transform.parent.gameObject;
				}
				else
				{
					return;
				}
				
			}

			switch( info.action )
			{
				case ClickAction.State:
					{
						info.Target.SendMessage("xUI_OnSetState", info.value, SendMessageOptions.DontRequireReceiver);
					}	break;
				case ClickAction.Show:
					{
						info.Target.SendMessage("xUI_OnShow", info.value, SendMessageOptions.DontRequireReceiver);
					}	break;
				case ClickAction.Hide:
					{
						info.Target.SendMessage("xUI_OnHide", info.value, SendMessageOptions.DontRequireReceiver);
					}	break;
				case ClickAction.Create:
					{
						Instantiate(info.Target);
					}	break;
				case ClickAction.Delete:
					{
						info.Target.SendMessage("xUI_OnDelete", info.value, SendMessageOptions.DontRequireReceiver);
					}	break;
				case ClickAction.ShowFlip:
				{
					info.Target.SendMessage("xUI_OnShowFlip", info.value, SendMessageOptions.DontRequireReceiver);
				}	break;
			}
		}
	}

	void OnMouseOver()
	{
		if (bDead || bShow == false)
            return;

		if (bDown == false)
		{
		}
	}

	void OnMouseDown()
	{
		if (!bAvailable)
		{
			return;
		}

        // A press is ignored while either animation is still running.
        if (isDownAnimating) return;
        if (isUpAnimating) return;

        bUIDown = true;
		if (bDead || bShow == false)
			return;

        if (bDown == false)
		{
			bDown = true;
			
			isDownAnimating = true;
			isUpAnimating = false;

			//사이즈 변경값 = 사이즈 변경거리 * (1/시간)
			size_rate = sub_size * (1f / size_time);
		}
	}

	void OnMouseUp()
	{
		bUIDown = false;
		if (bDead || bShow == false)
			return;

		if (bDown == true)
		{
			bDown = false;

            isDownAnimating = false;
            isUpAnimating = true;
        }
	}

	public void setBoxCollider()
	{
		var box = this.gameObject.GetComponent<BoxCollider>();
		if (box==null){
			box = this.gameObject.AddComponent<BoxCollider>();
		}
		// Makes the collider depth zero, leaving x and y as they were.
		box.size -= new Vector3(0, 0, box.size.z);
	}

	void Start()
	{
		setBoxCollider();

		//최대 사이즈 - 최소사이즈
		sub_size = size_max - size_min;
		//사이즈 변경값 = 사이즈 변경거리 * (1/시간)
		size_rate = sub_size * (1f / size_time);
	}

	void Update()
	{
		if (isDownAnimating)
		{
			//커지고 있다면
			//localScale(초당 값) = 초당 값 * (프레임 당 시간)
			this.transform.localScale += new Vector3(xData.FRAME * size_rate, xData.FRAME * size_rate);

			//최대 사이즈 보다 크다면
			if (this.transform.localScale.x > size_max)
			{
				this.transform.localScale = new Vector3(size_max, size_max, size_max);
                isDownAnimating = false;
			}
		}
		
		if (isUpAnimating)
		{
			//작아지고 있다면
			//localScale(초당 값) = 초당 값 * (프레임 당 시간)
			this.transform.localScale -= new Vector3(xData.FRAME * size_rate, xData.FRAME * size_rate);

			//최소 사이즈 보다 작다면
			if (this.transform.localScale.x < size_min)
            {
                this.transform.localScale = new Vector3(size_min, size_min, size_min);
                isUpAnimating = false;
				
				//펑션을 조작할 수 있는 상태라면
				if (bAvailable)
				{
					//펑션을 조작할 수 없다
					bAvailable = false;

					//버튼 펑션 호출
					this.DoFunction();
					//버튼 타겟 액션 호출
					this.DoTargetAction();

                    StartCoroutine(DoWait());

                }
            }
		}
	}

	IEnumerator DoWait()
	{
		// Counts time in xData.FRAME steps, not real time.
		float time = 0;
		while (true)
		{
			time += xData.FRAME;
			if (time >= WaitForSeconds)
			{
                break;
			}
            yield return null;
        }

		//펑션을 조작 할 수 있다.
		bAvailable = true;
	}
}
