/*
 * Grants an amount of a currency each time a configured wait has passed since the last reward. The
 * wait is days plus minutes plus seconds. Awake starts the clock at the current time, and
 * LateUpdate checks the elapsed time every frame. When the wait is reached it gives the currency
 * through Store.Current, raises GiftReceived with the stock actually added, and restarts the
 * clock.
 */
using UnityEngine;
using System;

namespace Market
{
    public class TimedGift : MonoBehaviour
    {
        public delegate void GiftTimeHandler(float coinsReceived);

        [SerializeField]
        string m_currencyId;

        [SerializeField]
        float m_gift;

        [SerializeField]
        float m_daysToWait;

        [SerializeField]
        float m_minutesToWait;

        [SerializeField]
        float m_secondsToWait;

        [SerializeField]
        StorageSJSON m_storage;

        /// <summary>
        /// Stored in local time from DateTime.Now, so changes to the system clock shift when the
        /// next gift is due.
        /// </summary>
        DateTime m_rewardDate;

        public event GiftTimeHandler GiftReceived;

        public String CurrencyId
        {
            get { return m_currencyId; }
            set { m_currencyId = value; }
        }

        public Currency Currency
        {
            get { return Store.Current.FindCurrency(CurrencyId); }
        }
        public float Gift
        {
            get { return m_gift; }
            set { m_gift = value; }
        }

        public float DaysToWait
        {
            get { return m_daysToWait; }
            set { m_daysToWait = value; }
        }

        public float MinutesToWait
        {
            get { return m_minutesToWait; }
            set { m_minutesToWait = value; }
        }

        public float SecondsToWait
        {
            get { return m_secondsToWait; }
            set { m_secondsToWait = value; }
        }

        public virtual DateTime RewardDate
        {
            get { return m_rewardDate; }
            set { m_rewardDate = value; }
        }

        void Awake()
        {
            // The first gift is due one full wait after the object wakes.
            m_rewardDate = DateTime.Now;
        }

        void LateUpdate()
        {
            var elapsedTime = TimeElapsed();

            // Compares the whole time elapsed with the whole wait, so 90 seconds or half a day
            // are due once that much time has passed.
            if (elapsedTime >= TimeSpan.FromDays(DaysToWait) + TimeSpan.FromMinutes(MinutesToWait) + TimeSpan.FromSeconds(SecondsToWait))
            {
                var currency = Currency;

                // If the currency id is not found, RewardDate is not reset, so the check succeeds
                // again and retries every frame.
                if (currency != null)
                {
                    var lastStock = currency.Stock;

                    Store.Current.Give(currency, Gift);

                    // Listeners get the change in stock rather than Gift. For example, if stock
                    // goes from 10 to 13 while Gift is 5, they receive 3.
                    var received = currency.Stock - lastStock;

                    if (GiftReceived != null)
                        GiftReceived(received);

                    // The clock restarts from the moment the gift is given, not from when it was
                    // due, so any lateness is not carried into the next wait.
                    RewardDate = DateTime.Now;
                }
            }
        }

        public TimeSpan TimeElapsed()
        {
            return DateTime.Now - RewardDate;
        }

        public TimeSpan TimeLeft()
        {
            // The result is negative once the gift is due and stays negative until LateUpdate
            // resets RewardDate.
            return RewardDate.AddDays(DaysToWait).AddMinutes(MinutesToWait).AddSeconds(SecondsToWait) - DateTime.Now;
        }
    }
}
