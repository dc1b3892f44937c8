namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    using System;

    /// <summary>
    /// Represents a particular delivery month and year.
    /// </summary>
    public struct OptionSeries
    {
        /// <summary>
        /// The option contract id.
        /// Managed by the Service Manager.
        /// </summary>
        public int Id;

        /// <summary>
        /// The option series's expiration date and time.
        /// </summary>
        public DateTime ExpirationDateTime;

        /// <summary>
        /// The option series symbol. It doesn't contain a commodity 
        /// or contract country code. Usually it contains a
        /// combination of the letter <c>Z</c>, a month code
        /// and a year number (example: "ZAV6").
        /// </summary>
        public string DisplaySymbol;

        /// <summary>
        /// The option series description. Usually it's the same on 
        /// as returned with the property DisplaySymbol.
        /// </summary>
        public string Description;

        /// <summary>
        /// The month code for the option series.
        /// </summary>
        public string MonthCode;

        /// <summary>
        /// The delivery year number for the option series.
        /// </summary>
        public string Year;

        /// <summary>
        /// The root contract (commodity with country code) 
        /// for the option series.
        /// </summary>
        public string QuareviaOptionCommodityWithCountryCode;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // The string joins the commodity with country code, the month code and the year with
            // slashes, for example "ABC/Z/6". A null field contributes an empty segment, so a
            // default OptionSeries yields "//" rather than throwing. Id and ExpirationDateTime are
            // left out, so two series can print the same.
            return
                this.QuareviaOptionCommodityWithCountryCode
                    + "/" + this.MonthCode + "/" + this.Year;
        }
    }
}
