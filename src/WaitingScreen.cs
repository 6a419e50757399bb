/*
 * Window type for the waiting overlay; all of its behavior comes from WindowUI.
 */
using UnityEngine;

public class WaitingScreen : WindowUI {
    
}
