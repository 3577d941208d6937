/*
 * Adds nothing to PromotionPanel; it serves as a separate component type.
 */
using UnityEngine;

public class ResourcesPromotionPanel : PromotionPanel {
}
