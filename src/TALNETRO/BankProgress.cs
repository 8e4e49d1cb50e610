/*
 * The bank's vault display: keeps PlayerProfile.BankTickets up to date after a deposit or a
 * withdrawal and shows the tickets in the bank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class BankProgress : MonoBehaviour
    {
        private const string kKey = Constants.ENCRYPTION_PASSWORD_KEY;
        private const string kSalt = Constants.ENCRYPTION_SALT_VALUE;

        public GameObject tickets;
        public Text ticketText;

        /// <summary>
        /// Adds (deposit) or takes (withdraw) the encrypted amount from the bank's tickets and
        /// shows the result; with neither flag it only shows them.
        /// </summary>
        public void UpdateBankTickets(bool isDeposit, string encryptedAmount, bool isWithdraw)
        {
            long bank = Encryption.DecryptLong(kKey, kSalt, PlayerProfile.BankTickets);
            long amount = Encryption.DecryptLong(kKey, kSalt, encryptedAmount);

            if (isDeposit)
            {
                bank += amount;
            }
            if (isWithdraw)
            {
                bank -= amount;
            }

            PlayerProfile.BankTickets = Encryption.Encrypt(kKey, kSalt, bank);
            ticketText.text = Conversion.AddCommas(bank);
            tickets.SetActive(true);
        }

        public void HideTickets()
        {
            tickets.SetActive(false);
        }
    }
}
