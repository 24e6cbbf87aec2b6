/*
 * Marked obsolete. A store page whose only handled button, backButtonStoreE, goes back to the
 * Barracks Menu page, checked among the items released each frame.
 */
using System;
using UnityEngine;

[Obsolete]
public class MenuStoreE : MonoBehaviour {
    void Start() {
        UI.Item("backButtonStoreE").enabled = true;
    }
    
    void Update() {
        
        UIRootItem lRootItem = this.gameObject.GetComponent<UIRootItem>();
        foreach(UIBaseItem lItem in lRootItem.m_released) {
            Debug.Log("clik on -" + lItem.name + "-");
            switch(lItem.name) {
            case "backButtonStoreE" :
                UI.GoPage("Barracks Menu");
                break;
                default :
                break;
            }
        }
    }
}
