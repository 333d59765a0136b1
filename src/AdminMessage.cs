/*
 * Fills a message list from a server data object. The template item shows the first entry, and one
 * copy of the template is added for each further entry. The two close handlers hide either the
 * full-message popup or the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
public class AdminMessage : MonoBehaviour {

	public GameObject FullMessagePopUp;
    public GameObject MsgItem;
    public GameObject MsgItemParent;
    void OnEnable()
    {
        // Child 0 is kept as the template, and every copy left from the last showing is destroyed.
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // runs.
        for(int i= 1; i < MsgItemParent.transform.childCount; i++)
        {
            Destroy(MsgItemParent.transform.GetChild(i).gameObject);
        }
        MsgItem.SetActive(false);
    }
    public void SetMessages(SFSObject dataObject)
    {
       

        // The createdTimes and messages arrays are read as parallel lists, where entry i of one
        // pairs with entry i of the other.
        if (dataObject.GetUtfStringArray("createdTimes").Length > 0)
        {
            MsgItem.SetActive(true);
            MsgItem.transform.GetComponent<SetMessageDetails>().SetMessage(dataObject.GetUtfStringArray("createdTimes")[0], dataObject.GetUtfStringArray("messages")[0]);
        }

        // Copies are added after the template. With three messages, the template holds entry 0 and
        // children 1 and 2 hold entries 1 and 2.
        for (int i = 1;i<dataObject.GetUtfStringArray("messages").Length;i++)
        {
            GameObject MsgItem1 = Instantiate(MsgItem);
            MsgItem1.transform.SetParent(MsgItemParent.transform, false);
            MsgItemParent.transform.GetChild(i).GetComponent<SetMessageDetails>().SetMessage(dataObject.GetUtfStringArray("createdTimes")[i], dataObject.GetUtfStringArray("messages")[i]);
        }
    }

	public void OnClickHideFullMessage()
	{
		FullMessagePopUp.SetActive (false);
	}

	public void OnClickHideMessagePopUp()
	{
		this.transform.gameObject.SetActive (false);
	}
}
