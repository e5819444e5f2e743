/*
 * When an object tagged Player enters this trigger, its car loses control and gets drag 2 to coast
 * to a stop, and the level is reported complete.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
    private GameManager Gm;
    // Start is called before the first frame update
    private void Start()
    {
        Gm = FindObjectOfType<GameManager>();
    }
    private void OnTriggerEnter(Collider obj)
    {
        if(obj.tag =="Player")
        {
            obj.GetComponentInParent<RCC_CarControllerV3>().canControl = false;
            obj.GetComponentInParent<Rigidbody>().drag = 2;

            Gm.LevelComplete();
        }
    }
}
