/// <summary>
/// Forwards its setup, refresh, click and change handlers to the invoker from ResourceLoader. Each
/// call passes the resource stream, a fixed key string and an argument array that starts with this
/// view and, for event handlers, the sender and event args. The eighteen item fields hold the
/// view's named, display, colour, setting, toggle and image items in the same order CopyItemState
/// takes them. CopyItemState packs its by-reference arguments into one array, makes a single
/// invoker call and copies the array back into those arguments.
/// </summary>
internal sealed class EventRelay : ChartViewBase {
  public EventRelay(ItemEventArgs model, string title) : base(model, title) {
  }

  private LicensedBranding branding;
  private bool isUpdating;
  private INamedItem firstName;
  private IDisplaySettings firstDisplay;
  private IColorItem firstColor;
  private IColorItem firstAccent;
  private IIntSettings firstValue;
  private IImageItem firstImage;
  private INamedItem secondName;
  private IDisplaySettings secondDisplay;
  private IToggleItem secondToggle;
  private IImageItem secondImage;
  private IImageItem secondAction;
  private IColorItem secondColor;
  private IImageItem secondExtra;
  private INamedItem thirdName;
  private IDisplaySettings thirdDisplay;
  private IImageItem thirdImage;
  private IColorItem thirdColor;
  private IImageItem thirdAction;

  private void InitializeItems() {
    // Only this view is passed here. InitializeItems, Refresh and ApplyDefaults differ from each
    // other only in the key string.
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), ",J_46`Pfg2", new object[] { this });
  }


  public override void Refresh() {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "EPTK/`Pfg-", new object[] { this });
  }


  private void OnFirstItemClicked(object sender, System.EventArgs e) {
    // Each click handler builds a new three-element array holding this view, the sender and the
    // event args, in that order.
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "%D]lu`PfgJ", new object[] { this, sender, e });
  }


  private void OnFirstImageClicked(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "]\"l5#`PfgD", new object[] { this, sender, e });
  }


  private void OnSecondItemClicked(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "e%il<`PfgN", new object[] { this, sender, e });
  }


  private void OnSecondImageClicked(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "35EGK`PfgL", new object[] { this, sender, e });
  }


  private void OnThirdItemClicked(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "l+k3R`Pfgb", new object[] { this, sender, e });
  }


  private void OnThirdImageClicked(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "PJG)Q`Pfgi", new object[] { this, sender, e });
  }


  private void ApplyDefaults() {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "U;4[``Pfee", new object[] { this });
  }


  protected override void OnSecondaryChanged(object sender, System.EventArgs e) {
    // Both change overrides forward the same three arguments as the click handlers and do not call
    // the base implementation.
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "B#)=$`Pfgg", new object[] { this, sender, e });
  }


  protected override void OnPrimaryChanged(object sender, System.EventArgs e) {
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "j1rRL`PffP", new object[] { this, sender, e });
  }


  private static void CopyItemState(ref ItemEventArgs args, ref string text, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag,
      ref INamedItem firstNameItem, ref IDisplaySettings firstDisplayItem, ref IColorItem firstColorItem, ref IColorItem firstAccentItem,
      ref IIntSettings firstValueItem, ref IImageItem firstImageItem, ref INamedItem secondNameItem, ref IDisplaySettings secondDisplayItem,
      ref IToggleItem secondToggleItem, ref IImageItem secondImageItem, ref IImageItem secondActionItem, ref IColorItem secondColorItem,
      ref IImageItem secondExtraItem, ref INamedItem thirdNameItem, ref IDisplaySettings thirdDisplayItem, ref IImageItem thirdImageItem,
      ref IColorItem thirdColorItem, ref IImageItem thirdActionItem, ItemEventArgs source) {
    // Element order is parameter order: args at 0, text at 1, the three flags at 2 to 4, the items
    // at 5 to 22 and source last at 23.
    object[] values = new object[] {
      args, text, firstFlag, secondFlag, thirdFlag,
      firstNameItem, firstDisplayItem, firstColorItem, firstAccentItem, firstValueItem, firstImageItem,
      secondNameItem, secondDisplayItem, secondToggleItem, secondImageItem, secondActionItem, secondColorItem, secondExtraItem,
      thirdNameItem, thirdDisplayItem, thirdImageItem, thirdColorItem, thirdActionItem, source
    };
    // The invoker and stream are fetched before the try, so if getting them fails, every ref
    // argument is left unchanged.
    AssemblyInvoker invoker = ResourceLoader.GetInvoker();
    System.IO.Stream stream = ResourceLoader.GetResourceStream();
    try {
      invoker.aqky(stream, "f>,;@`Pffj", values);
    } finally {
      // This runs even when the invoker call throws, so each ref argument receives whatever the
      // array holds at that moment, which is its original value unless the call replaced that
      // element. Source at 23 is not copied back because it is passed by value. A replaced element
      // of the wrong type makes its cast throw InvalidCastException, and a null at 2 to 4 throws
      // NullReferenceException when unboxed to bool.
      args = (ItemEventArgs)values[0];
      text = (string)values[1];
      firstFlag = (bool)values[2];
      secondFlag = (bool)values[3];
      thirdFlag = (bool)values[4];
      firstNameItem = (INamedItem)values[5];
      firstDisplayItem = (IDisplaySettings)values[6];
      firstColorItem = (IColorItem)values[7];
      firstAccentItem = (IColorItem)values[8];
      firstValueItem = (IIntSettings)values[9];
      firstImageItem = (IImageItem)values[10];
      secondNameItem = (INamedItem)values[11];
      secondDisplayItem = (IDisplaySettings)values[12];
      secondToggleItem = (IToggleItem)values[13];
      secondImageItem = (IImageItem)values[14];
      secondActionItem = (IImageItem)values[15];
      secondColorItem = (IColorItem)values[16];
      secondExtraItem = (IImageItem)values[17];
      thirdNameItem = (INamedItem)values[18];
      thirdDisplayItem = (IDisplaySettings)values[19];
      thirdImageItem = (IImageItem)values[20];
      thirdColorItem = (IColorItem)values[21];
      thirdActionItem = (IImageItem)values[22];
    }
  }


  private void OnBrandingChanged(LicensedBranding source, ItemEventArgs args) {
    // Passes the branding source and the event args after this view.
    ResourceLoader.GetInvoker().aqky(ResourceLoader.GetResourceStream(), "7)6^W`Pffq", new object[] { this, source, args });
  }
}
