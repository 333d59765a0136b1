using UnityEngine;

public class UI_Panel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnEnable()
    {
        /*
        ------ explanaition 
        -> -> when script get enable this method get call
         */ 
        WhenScriptsGetEnable();
    }
    /// <summary>
    /// Resets the panel so only children 0 and 1 show. It needs at least two children, because
    /// GetChild(1) is called whenever child 0 is reached.
    /// </summary>
    public void WhenScriptsGetEnable()
    {
       
        /* 
        explanaition:
        -> the first two children are shown
        -> every other child is hidden
         */

        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (i != 0 && i!=1)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Hides every child from index 1 up except GetNumber. Child 0 is left as it is, and GetNumber
    /// is not switched on here.
    /// </summary>
    public void ActivateMenuItem(int GetNumber)
    {
        /*
         explainantion:
        - > Get number -> which index we have to show 

        <--- Executation -->
        1- initialize for loop, we deactivate each index its not get interact !
         */

        for (int i=1;i<gameObject.transform.childCount;i++)
        {
            if ( i != GetNumber)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// With true, restores the default two visible children and then hides the panel itself. With
    /// false, nothing happens.
    /// </summary>
    public void WhenBackButtonCall(bool GetTrue)
    {
        /* Explanaition
         * We call it when back button get hit!
        */
        if (GetTrue)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i==0)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                }else if(i==1)
                {
                    transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }

            }
            gameObject.SetActive(false);
        }
        
    }
}
