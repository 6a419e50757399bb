using UnityEngine;

public class DebuggerEnabler : MonoBehaviour
{
    private void Awake()
    {
    }
}

/// <summary>
/// Finish level trigger. 
/// May be used for winscreen control or something like this
/// </summary>
public class FinishTrigger : MonoBehaviour
{
    [SerializeField]
    ParticleSystem confettis;
    [SerializeField]
    int confettisAmount = 100;

    void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "Player" finish the level; any other collider in the trigger is
        // ignored.
        if (other.CompareTag("Player"))
        {
            Debug.LogWarning("Bottle was reached the finish point");
            GamePlayControl.Instance.FinishLevel();

            confettis.Play();
            // Emit adds this many particles at once on top of what Play emits on its own.
            confettis.Emit(confettisAmount);

        }

    }
} 
