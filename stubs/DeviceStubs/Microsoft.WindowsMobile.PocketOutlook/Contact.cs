// Stands in for Microsoft.WindowsMobile.PocketOutlook.Contact (Windows Mobile 5 SDK): a contact
// with the properties the code reads and writes. Unset strings are "", unset dates are
// DateTime.MinValue; a contact gets its ItemId when it is added to the contacts folder.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public partial class Contact : PimItem
    {
        internal ItemId _itemId = new ItemId(0);

        public ItemId ItemId { get { return _itemId; } }

        public string FirstName = "";
        public string LastName = "";
        public string Suffix = "";
        public string FileAs = "";
        public string CompanyName = "";
        public string JobTitle = "";
        public string Nickname = "";
        public string Body = "";
        public string WebPage = "";
        public string Email1Address = "";
        public string Email2Address = "";
        public string Email3Address = "";
        public string HomeAddressStreet = "";
        public string HomeAddressCity = "";
        public string HomeAddressState = "";
        public string HomeAddressPostalCode = "";
        public string HomeAddressCountry = "";
        public string BusinessAddressStreet = "";
        public string BusinessAddressCity = "";
        public string BusinessAddressState = "";
        public string BusinessAddressPostalCode = "";
        public string BusinessAddressCountry = "";
        public string HomeTelephoneNumber = "";
        public string BusinessTelephoneNumber = "";
        public string MobileTelephoneNumber = "";
        public string HomeFaxNumber = "";
        public string PagerNumber = "";
        public DateTime Birthday = DateTime.MinValue;
        public DateTime Anniversary = DateTime.MinValue;

        /// <summary>
        /// Saves the contact: one not yet in the contacts folder is added to it.
        /// </summary>
        public void Update()
        {
            ContactCollection.Shared.Save(this);
        }
    }
}
