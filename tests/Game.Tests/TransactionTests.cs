/*
 * Exercises store transactions directly, without the store screen. It covers virtual purchases
 * against cash, packs, gifts, combined transactions and OpenIAB purchases, as well as the timed
 * cash gift and the inventory serializer. OpenStore builds a ZombieStore with the given cash. Run
 * subscribes to a transaction's Success and Fail events, executes it and returns what it reported.
 * In the first test each transaction starts from the stock and quantities left by the previous
 * one, so the asserted numbers depend on that order.
 */
using System;
using System.Collections.Generic;
using AlbeTix.Store;
using Market;
using UnityEngine;
using Xunit;

public class TransactionTests
{
    /// <summary>
    /// Builds a ZombieStore object, gives ZombieStore.instance the starting cash and returns it.
    /// </summary>
    static ZombieStore OpenStore(float cash)
    {
        Engine.Build(() => Scenes.Add<ZombieStore>(Scenes.Object("ZombieStore")));
        ZombieStore.instance.Give("Cash", cash);
        return ZombieStore.instance;
    }

    /// <summary>"Success" or "Fail", as the transaction reported it.</summary>
    static string Run(ITransaction transaction)
    {
        // Each handler appends to outcome. A transaction that reported both events would give
        // "SuccessFail", and one that reported neither would give null, so comparing with a single
        // word checks that exactly one event fired.
        string outcome = null;
        transaction.Success += t => outcome += "Success";
        transaction.Fail += t => outcome += "Fail";
        transaction.Excecute();
        return outcome;
    }

    [Fact]
    public void VirtualTransactionsSucceedOnlyWhileTheStockCoversThem()
    {
        using (new GameWorld())
        {
            ZombieStore store = OpenStore(100);
            Currency cash = store.FindCurrency("Cash");
            Product pulse = store.FindProduct("pulse");

            // 100 cash buys two pulses at 30, leaving 40, which is short of a second 60. With the
            // last argument true, the transaction fails even at price 0.
            Assert.Equal("Success", Run(new TransactionVirtual(30, 2, pulse, cash, false)));
            Assert.Equal("Fail", Run(new TransactionVirtual(30, 2, pulse, cash, false)));
            Assert.Equal(40, cash.Stock);
            Assert.Equal(2, pulse.Quantity);
            Assert.Equal("Fail", Run(new TransactionVirtual(0, 1, pulse, cash, true)));
            Assert.Equal(2, pulse.Quantity);

            // Two packs at 30,000 with 30,000: the first (which holds 25,000 cash) stays bought, then Fail.
            store.Give(cash, 29960);
            // 40 + 29,960 makes 30,000, enough for one pack. Afterwards cash is 0 plus that pack's
            // 25,000, which is short of the second pack, and pulses are 2 + 5 = 7.
            Assert.Equal("Fail", Run(new TransactionVirtualPack(30000, 2, (ProductPack)store.FindProduct("starterPack1"), cash, false)));
            Assert.Equal(1, store.FindProduct("starterPack1").Quantity);
            Assert.Equal(25000, cash.Stock);
            Assert.Equal(7, pulse.Quantity);

            // The gift of three repair kits succeeds and, with the last argument true, the second
            // gift fails, so 8 is the pack's 5 plus 3.
            Assert.Equal("Success", Run(new TransactionGift(3, store.FindProduct("repairKit"), false)));
            Assert.Equal("Fail", Run(new TransactionGift(3, store.FindProduct("repairKit"), true)));
            Assert.Equal(8, store.FindProduct("repairKit").Quantity);

            // A multiple transaction succeeds when each part can. It fails when one part, here a
            // 1,000,000 purchase, is beyond the remaining cash.
            var both = new ITransaction[] { new TransactionGift(1, pulse, false), new TransactionVirtual(10, 1, pulse, cash, false) };
            Assert.Equal("Success", Run(new TransactionMultiple(both)));
            var oneShort = new ITransaction[] { new TransactionGift(1, pulse, false), new TransactionVirtual(1000000, 1, pulse, cash, false) };
            Assert.Equal("Fail", Run(new TransactionMultiple(oneShort)));
        }
    }

    [Fact]
    public void ATimedGiftGivesItsCurrencyOnceItsPeriodHasPassed()
    {
        using (new GameWorld())
        {
            ZombieStore store = OpenStore(0);
            TimedGift gift = null;
            float received = 0;
            // The gift pays 500 cash once a day has passed since RewardDate, and the handler
            // totals what GiftReceived reports.
            Engine.Build(() => gift = Scenes.Add<TimedGift>(Scenes.Object("Gift"), "m_currencyId", "Cash", "m_gift", 500f, "m_daysToWait", 1f, "m_storage", new StorageSJSON()));
            gift.GiftReceived += coins => received += coins;

            // 23 hours back is short of a day, so nothing is paid. A day and a minute back pays
            // 500, and a further frame pays nothing more.
            gift.RewardDate = DateTime.Now.AddHours(-23);
            Engine.Step();
            Assert.Equal(0, store.FindCurrency("Cash").Stock);

            gift.RewardDate = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Engine.Step();
            Assert.Equal(500, store.FindCurrency("Cash").Stock);
            Assert.Equal(500, received);
            Engine.Step();
            Assert.Equal(500, store.FindCurrency("Cash").Stock);
        }
    }

    [Fact]
    public void ATimedGiftOfNinetySecondsComesOnceNinetySecondsHavePassed()
    {
        using (new GameWorld())
        {
            ZombieStore store = OpenStore(0);
            TimedGift gift = null;
            Engine.Build(() => gift = Scenes.Add<TimedGift>(Scenes.Object("Gift"), "m_currencyId", "Cash", "m_gift", 50f, "m_secondsToWait", 90f, "m_storage", new StorageSJSON()));

            // The wait in seconds behaves the same way: 80 s back pays nothing, and 91 s back pays
            // the 50.
            gift.RewardDate = DateTime.Now.AddSeconds(-80);
            Engine.Step();
            Assert.Equal(0, store.FindCurrency("Cash").Stock);
            gift.RewardDate = DateTime.Now.AddSeconds(-91);
            Engine.Step();
            Assert.Equal(50, store.FindCurrency("Cash").Stock);
        }
    }

    [Fact]
    public void TheInventorySerializerReadsBackItsProductAndCurrencyTables()
    {
        using (new GameWorld())
        {
            var writer = new GameObject("Writer").AddComponent<StoreInventorySerializer>();
            writer.SetProduct("CarJeep", new Dictionary<string, string> { { "Quantity", "1" }, { "Colour", "red" } });
            writer.SetCurrency("Cash", new Dictionary<string, string> { { "Stock", "2500" } });

            var reader = new GameObject("Reader").AddComponent<StoreInventorySerializer>();
            // Reading the writer's byte array into a new serializer must give equal product and
            // currency tables, and an unknown product must come back null.
            reader.DeserializeFromByteArray(writer.SerializeToByteArray());
            Assert.Equal(writer.products, reader.products);
            Assert.Equal(writer.currencies, reader.currencies);
            Assert.Null(reader.GetProduct("CarVan"));
        }
    }

    [Fact]
    public void OpenIABTransactionsFailAsUnpaidAndGiveTheProductOncePaid()
    {
        using (new GameWorld())
        {
            ZombieStore store = OpenStore(0);
            Product removeAds = store.FindProduct("removeAds");
            Product pack = store.FindProduct("starterPack2");
            Func<ITransaction> packWithPulses = () => new TransactionPackOpenIAB(pack, new ITransaction[] { new TransactionGift(15, store.FindProduct("pulse"), false) }, false);

            // Before OpenIAB.PurchasesSucceed is set, both OpenIAB transactions report Fail and
            // nothing is bought.
            Assert.Equal("Fail", Run(new TransactionRemoveAdsOpenIAB(removeAds, true)));
            Assert.Equal("Fail", Run(packWithPulses()));
            Assert.False(removeAds.IsBought());
            Assert.False(pack.IsBought());

            OnePF.OpenIAB.PurchasesSucceed = true;
            Assert.Equal("Success", Run(new TransactionRemoveAdsOpenIAB(removeAds, true)));
            // Once paid, the pack also runs its nested gift, giving 15 pulses. A plain OpenIAB
            // purchase of the already bought removeAds, with the flag true, then fails.
            Assert.Equal("Success", Run(packWithPulses()));
            Assert.True(removeAds.IsBought());
            Assert.Equal(1, pack.Quantity);
            Assert.Equal(15, store.FindProduct("pulse").Quantity);
            Assert.Equal("Fail", Run(new TransactionOpenIAB(removeAds, 1, true)));
        }
    }
}
