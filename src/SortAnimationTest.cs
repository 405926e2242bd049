/*
 * Test harness for rank-change animations on three labels: the up and down arrows each assign a
 * fixed set of previous and current ranks to the labels' SortAniInfo components, then
 * ChangeRankEffect tweens each label vertically. A label whose rank changed moves by 30 units per
 * rank of difference from its current local position; a label whose rank stayed the same gets no
 * tween.
 */
using UnityEngine;

public class SortAnimationTest : MonoBehaviour
{
	public UILabel m_Label1;
	public UILabel m_Label2;
	public UILabel m_Label3;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Up arrow swaps ranks 1 and 3 between Label1 and Label3 while Label2 stays at 2; down
		// arrow applies the reverse swap.
		if(Input.GetKeyUp(KeyCode.UpArrow)){
			m_Label1.gameObject.GetComponent<SortAniInfo>().CurRank = 3;
			m_Label1.gameObject.GetComponent<SortAniInfo>().PrevRank = 1;
			m_Label2.gameObject.GetComponent<SortAniInfo>().CurRank = 2;
			m_Label2.gameObject.GetComponent<SortAniInfo>().PrevRank = 2;
			m_Label3.gameObject.GetComponent<SortAniInfo>().CurRank = 1;
			m_Label3.gameObject.GetComponent<SortAniInfo>().PrevRank = 3;
			ChangeRankEffect();
		} else if(Input.GetKeyUp(KeyCode.DownArrow)){
			m_Label1.gameObject.GetComponent<SortAniInfo>().CurRank = 1;
			m_Label1.gameObject.GetComponent<SortAniInfo>().PrevRank = 3;
			m_Label2.gameObject.GetComponent<SortAniInfo>().CurRank = 2;
			m_Label2.gameObject.GetComponent<SortAniInfo>().PrevRank = 2;
			m_Label3.gameObject.GetComponent<SortAniInfo>().CurRank = 3;
			m_Label3.gameObject.GetComponent<SortAniInfo>().PrevRank = 1;
			ChangeRankEffect();
		}
	}
	
	void ChangeRankEffect(){
		// Label1 변경 효과
		if(m_Label1 != null){
			// PrevRank minus CurRank: on the up arrow Label1 goes from 1 to 3, giving -2, so it
			// moves 60 units down in local y.
			int rank1 = m_Label1.gameObject.GetComponent<SortAniInfo>().PrevRank - m_Label1.gameObject.GetComponent<SortAniInfo>().CurRank;
			if(rank1 != 0){
				rank1 = 30 * rank1;
				m_Label1.gameObject.GetComponent<TweenPosition>().from = m_Label1.gameObject.transform.localPosition;
				m_Label1.gameObject.GetComponent<TweenPosition>().to = new Vector3(m_Label1.gameObject.transform.localPosition.x, m_Label1.gameObject.transform.localPosition.y + rank1, m_Label1.gameObject.transform.localPosition.z);
				m_Label1.gameObject.GetComponent<TweenPosition>().enabled = true;
				// Enabling the tween and resetting it to the beginning plays it from its from
				// position again, even if it already finished once.
				m_Label1.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			}
		}

		if(m_Label2 != null){
			int rank2 = m_Label2.gameObject.GetComponent<SortAniInfo>().PrevRank - m_Label2.gameObject.GetComponent<SortAniInfo>().CurRank;
			if(rank2 != 0){
				rank2 = 30 * rank2;
				m_Label2.gameObject.GetComponent<TweenPosition>().from = m_Label1.gameObject.transform.localPosition;
				m_Label2.gameObject.GetComponent<TweenPosition>().to = new Vector3(m_Label2.gameObject.transform.localPosition.x, m_Label2.gameObject.transform.localPosition.y + rank2, m_Label2.gameObject.transform.localPosition.z);
				m_Label2.gameObject.GetComponent<TweenPosition>().enabled = true;
				m_Label2.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			}
		}
		
		if(m_Label3 != null){
			int rank3 = m_Label3.gameObject.GetComponent<SortAniInfo>().PrevRank - m_Label3.gameObject.GetComponent<SortAniInfo>().CurRank;
			if(rank3 != 0){
				// Label3 on the up arrow gives 3 - 1 = 2, so its target is 60 units above its
				// current local y.
				rank3 = 30 * rank3;
				m_Label3.gameObject.GetComponent<TweenPosition>().from = m_Label3.gameObject.transform.localPosition;
				m_Label3.gameObject.GetComponent<TweenPosition>().to = new Vector3(m_Label3.gameObject.transform.localPosition.x, m_Label3.gameObject.transform.localPosition.y + rank3, m_Label3.gameObject.transform.localPosition.z);
				m_Label3.gameObject.GetComponent<TweenPosition>().enabled = true;
				m_Label3.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			}
		}
	}
}
