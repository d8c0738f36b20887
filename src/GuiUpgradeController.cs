/*
 * Colours an upgrade's level icons and its plus arrow from the store product found by name. Init
 * must run before UpdateLevel, because it sets the upgrade that UpdateLevel reads.
 */
using UnityEngine;

using Market;

public class GuiUpgradeController : MonoBehaviour {
  [SerializeField] private string upgradeSuffix;
  [SerializeField] private SpriteRenderer[] _icons;
  [SerializeField] private ButtonController _plusArrow;
  [SerializeField] private Transform levelIconsTransform;
  [SerializeField] private SpriteRenderer background;

  private Upgrade _upgrade;
  private int _currentLevel;
  private float _offset;
  private float _startOffset;

  public void Init(string upgradePreffix) {

    // The product name joins the passed prefix with this component's serialized suffix; the as
    // cast yields null if the product is not an Upgrade.
    _upgrade = Store.Current.FindProduct(upgradePreffix + upgradeSuffix) as Upgrade;

    _currentLevel = 0;

    // The plus arrow turns grey once the bought quantity equals the maximum level.
    if (_upgrade.MaxLevel == _upgrade.Quantity) {
      _plusArrow.InitColors(Color.grey);
    } else {
      _plusArrow.InitColors(Color.white);
    }
    // The first Quantity icons are white and the rest up to MaxLevel grey, so _icons needs at
    // least MaxLevel entries.
    for (int i = 0; i < _upgrade.MaxLevel; i++) {
      if (i < _upgrade.Quantity) {
        _icons[i].color = Color.white;
      } else {
        _icons[i].color = Color.grey;
      }
    }
  }

  public void UpdateLevel() {
    for (int i = 0; i < _upgrade.MaxLevel; i++) {
      if (i < _upgrade.Quantity) {
        _icons[i].color = Color.white;
      } else {
        _icons[i].color = Color.grey;
      }
    }
  }
}
