/*
 * Holds customers as the site lists them, with helpers that build the address and title a customer
 * is shown with.
 */
using System.Collections.Generic;
using System.Linq;

namespace dorlaro.models
{
    public class Customer
    {
        public int id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string tel { get; set; }
        public string email { get; set; }
        public string piva { get; set; }

        /// <summary>
        /// Street and city joined by a comma, leaving out a blank part.
        /// </summary>
        public string GetAddress()
        {
            // For example, "Main St 1" and "Rome" give "Main St 1, Rome". A blank city gives "Main
            // St 1", and both blank give an empty string.
            return string.Join(", ", new[] { address, city }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public string GetTitle()
        {
            return name;
        }
    }

    public class Customers : List<Customer>
    {
    }

    public class LoginData
    {
    }
}
