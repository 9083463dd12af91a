/*
 * Empty BaseUI subclass that adds nothing to the inherited Name and hooks.
 */
using UnityEngine;
public class BasePanel : BaseUI {

}
