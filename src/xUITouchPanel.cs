/*
 * Turns a mouse press on this object into messages. First it sends the message named by msg_touch
 * to FunctionTarget, or to this object if none is set. Then it performs one configured action for
 * each action_target entry. Start makes sure a BoxCollider exists so that OnMouseDown can fire.
 */
using System;
using UnityEngine;

public class xUITouchPanel : MonoBehaviour
{	
	[Serializable]
	public class init_target{
		//클릭했을 때 보낼 액션 종류
		public GameObject Target;
		public ClickAction action;
		public string value;

		public init_target(){
			this.Target = null;
			this.action = ClickAction.Show;
			this.value = string.Empty;
		}
	}
	
	public GameObject FunctionTarget; //클릭했을 때 호출할 펑션을 갖고있을 오브젝트 지정
	public string msg_touch = string.Empty; //클릭했을 때 호출할 펑션명
	public init_target[] action_target;
	
	void DoFunction(){
		if (this.msg_touch.Length == 0)
			return;
		
		//펑션을 호출할 오브젝트가 지정되지 않았다면
		if (this.FunctionTarget == null)
		{
			// Stored, so later clicks reuse this object as the target.
			this.FunctionTarget = this.gameObject;
		}
		this.FunctionTarget.SendMessage(this.msg_touch, this, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// An entry without a Target is bound to the parent for good; with no parent the loop ends and
	/// every later entry is skipped. Create clones Target, while the other actions send a message
	/// carrying the string value.
	/// </summary>
	void DoTargetAction(){
		if (this.action_target == null)
			return;
		
		foreach(init_target info in this.action_target){
			if (info.Target == null){
				if (this.transform.parent != null)
				{
					//부모에게 적용시킴
					info.Target = this.transform.parent.gameObject;
				}
				else
				{
					return;
				}
			}
			
			switch( info.action ){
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
				UnityEngine.Object.Instantiate(info.Target);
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
	
	void OnMouseDown()
	{
		this.DoFunction();
		this.DoTargetAction();
	}

	void Start()
	{
		var box = this.gameObject.GetComponent<BoxCollider>();
		if (box==null){
			box = this.gameObject.AddComponent<BoxCollider>();
		}

		// Flattens the collider's depth to zero and keeps its width and height.
		box.size -= new Vector3(0, 0, box.size.z);
	}
}
