/*
 * Enabling this component switches off the listed Behaviours and makes rb kinematic; disabling it
 * restores both and fires the Animator's Catch trigger.
 */
using UnityEngine;

public class Catch : MonoBehaviour
{
    public Behaviour[] components;
    public Rigidbody rb;

    private void OnEnable()
    {
        ComponentsToggle(false);
    }
    public void ComponentsToggle(bool enable)
    {
        if (enable)
            GetComponent<Animator>().SetTrigger("Catch");

        foreach (var item in components)
        {
            item.enabled = enable;
        }
        rb.isKinematic = !enable;        
    }

    private void OnDisable()
    {

        ComponentsToggle(true);

    }
}
