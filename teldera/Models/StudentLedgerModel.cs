/*
 * Holds one student ledger transaction, mixing display-ready text fields with typed values for the
 * same entry.
 */
using System;

namespace teldera.Models
{
    public class StudentLedgerModel
    {
        public string accName { get; set; }
        public string stud_details { get; set; }
        /// <summary>
        /// Debit and credit amounts are kept as text, unlike the int transaction_amount, so no
        /// arithmetic is done on them here.
        /// </summary>
        public string dr_amount { get; set; }
        public string cr_amount { get; set; }
        public string formated_date { get; set; }
        public int TID { get; set; }
        public string accountcode { get; set; }
        public string account_type { get; set; }
        public string transactionType { get; set; }
        public int transaction_amount { get; set; }
        public string particulars { get; set; }
        public string voucherNo { get; set; }
        public int realVoucherno { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value stays DateTime.MinValue rather than null.
        /// </summary>
        public DateTime transactionDate { get; set; }
        public string teller { get; set; }
        public DateTime timeLog { get; set; }
        public string folio { get; set; }
        public string curr_balance { get; set; }
        public string trans_currency { get; set; }
    }
}
