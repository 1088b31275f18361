namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The shop page, the PurchasesBase the program creates: MainUi.InitPurchases calls its Init,
    /// and MainUi shows it while the "Shop" page is open.
    /// </summary>
    public class ShopUi : PurchasesBase
    {
        public static ShopUi Instance = new ShopUi();

        public new void Show()
        {
            base.Show();
        }
    }
}
