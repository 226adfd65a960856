/*
 * Declares an internal controller class that holds no state.
 */
namespace valreza.CompletionV2.WinForm.Supplier.Address
{
    internal class AddressControlController
    {
        #region constructor

        public AddressControlController()
        {

        }
        #endregion
    }
}
