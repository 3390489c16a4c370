/*
 * Three xUnit facts check data that reaches the app from outside. The first reaches the referral
 * view model's non-public send method through reflection and waits for the server's reply in
 * Response. The second fills a throwaway SQLite file through a second connection and reads it back
 * through SitesDataBase. The third checks the fuel card names that FuelCardViewModel loads. Both
 * server-backed facts call Start first and then poll with WaitUntil, because their results arrive
 * asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLite;
using Xunit;
using static PelvoRio.Tests.Harness;

namespace PelvoRio.Tests
{
    public class ReferralSitesAndCardTypeTests
    {
        [Fact]
        public void AReferralReachesTheServerAndItsMessageIsTheResponse()
        {
            Start();
            var vm = new RecommondFriendViewModel();
            // The send method is non-public, so it is reached by reflection. Its five strings go
            // in declared order, and the expected reply echoes the first and the fourth.
            typeof(RecommondFriendViewModel).GetMethod("RecommondFriend", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(vm, new object[] { "Ann Driver", "ann@pelvorio.test", "Bob", "bob@pelvorio.test", "Try this app" });
            WaitUntil(() => vm.Response != null);
            Assert.Equal("Thank you Ann Driver, your recommendation has been sent to bob@pelvorio.test.", vm.Response);
        }

        [Fact]
        public void TheSitesStoreReturnsRowsBySiteName()
        {
            // A new GUID file name gives every run an empty database, which is why the total count
            // below can be exactly two.
            var path = Path.Combine(Path.GetTempPath(), "pelvorio-tests", Guid.NewGuid().ToString("N") + ".db3");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var store = new SitesDataBase(path);
            var connection = new SQLiteAsyncConnection(path);
            connection.InsertAllAsync(new[]
            {
                new DBItems { SiteName = "Wolvey Truckstop", Town = "Hinckley", HGVPumps = "Y" },
                new DBItems { SiteName = "Allesley", Town = "Coventry" }
            }).Wait();

            // Only one of the two inserted rows has this site name, so Assert.Single holds while
            // GetItemsAsync still returns both.
            var rows = store.GetItemsByNameAsync("Wolvey Truckstop", false, false, false, 0, 0, 0).Result;
            Assert.Equal("Hinckley", Assert.Single(rows).Town);
            Assert.Equal(2, store.GetItemsAsync().Result.Count);
            connection.CloseAsync().Wait();
        }

        [Fact]
        public void FuelCardTypesLoadFromTheServer()
        {
            Start();
            var vm = new FuelCardViewModel();
            WaitUntil(() => vm.FuelCardsList != null);
            // Assert.Equal compares the sequences element by element, so the order in which the
            // server lists the card types is checked as well.
            Assert.Equal(new[] { "FleetOne", "RoadKey", "DieselPass", "TruckLink", "CityFuel", "MotorPlus" }, vm.FuelCardsList.Select(card => card.CardName));
        }
    }
}
