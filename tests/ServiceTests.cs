/*
 * Tests Service1's public methods end to end against the server process that StandIn starts. Cards
 * and transactions go in through Service1 itself by way of SaveCard and Post, and definitions,
 * tickets, invoices and templates are written straight into the CARIHESAP or BILET database with
 * StandIn.Insert. Each test then reads the data back through the matching list method and checks
 * the values. xUnit makes one StandIn for the whole class, so all tests share the same databases
 * and rows from one test remain for the others.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace CariImport.Tests
{
    // Each call goes through a new Service1, as ASP.NET makes one for each request; each test has its own company code.
    public class ServiceTests : IClassFixture<StandIn>
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        /// <summary>
        /// Saves a card through CardImport with fixed contact fields: vkn and tck fill the two
        /// tax-number slots and limit is the last argument. The tests expect the result to be 1 on
        /// save and 0 for an empty account code.
        /// </summary>
        private static int SaveCard(int company, string id, string name, string vkn = "", string tck = "", double limit = 0)
        {
            return new Service1().CardImport(company, id, name, "", "02120000000", "", "", "info@example.com", "120", "Moda Cd. 1",
                "34710", "Kadikoy/Istanbul", "TR", "Kadikoy", vkn, tck, "", "", "Ayse", "Kaya", "", "", "", 1, 0, "", 1, "E", limit);
        }

        /// <summary>
        /// Posts one transaction due 30 days after date. ba is the side, "B" or "A", and the string
        /// result is the new record id, or "0" for an unknown account.
        /// </summary>
        private static string Post(int company, string account, DateTime date, string ba, double amount)
        {
            return new Service1().CariImport(company, account, date, "FT", "A-1", "R-1", "Satis", date.AddDays(30), ba, amount, "TL", 0, 1, "", "");
        }

        private static DataRowCollection Rows(DataSet result)
        {
            return result.Tables[0].Rows;
        }

        [Fact]
        public void CardImportSavesTheCardWithItsLimitAndCardImportBetaUpdatesIt()
        {
            // The limit must come back as the decimal 500, since Assert.Equal compares boxed
            // values and a double 500 would not match.
            Assert.Equal(1, SaveCard(1, "120.01", "Acme", limit: 500));
            var card = Rows(new Service1().CardList(1, "120.01", "", ""))[0];
            Assert.Equal("Acme", card["unvani1"]);
            Assert.Equal("Kadikoy/Istanbul", card["ilce_il"]);
            Assert.Equal(500m, card["kredilimit"]);

            // CardImportBeta on the same account code is expected to change the existing card: row
            // 0 shows the new name and the H flag passed in the last argument.
            Assert.Equal(1, new Service1().CardImportBeta(1, "120.01", "Acme Ltd", "", "", "", "", "", "120", "", "", "", "TR", "", "", "", "", "",
                "", "", "", "", "", 0, 0, "", 0, "H"));
            card = Rows(new Service1().CardList(1, "120.01", "", ""))[0];
            Assert.Equal("Acme Ltd", card["unvani1"]);
            Assert.Equal("H", card["invoicepassenger"]);
        }

        [Fact]
        public void CariImportReturnsTheNewRecordId()
        {
            SaveCard(2, "120.02", "Acme");
            Assert.True(int.Parse(Post(2, "120.02", Day, "B", 100)) > 0);
        }

        [Fact]
        public void CariListAndCariEkstreShowTheTransactions()
        {
            SaveCard(3, "120.03", "Acme");
            Post(3, "120.03", Day.AddDays(-5), "B", 100);
            Post(3, "120.03", Day, "A", 30);

            // Of the 100 on side B five days earlier and the 30 on side A on Day, only the second
            // falls in Day to Day+1. The balance is therefore -30, with nothing carried in.
            var rows = Rows(new Service1().CariList(3, Day, Day.AddDays(1), "120.03"));
            Assert.Equal(1, rows.Count);
            Assert.Equal(30.0, rows[0]["Alacak"]);
            Assert.Equal(-30.0, rows[0]["Bakiye"]);

            // CariEkstre instead opens with a DEVIR row carrying the earlier 100, and the 30 on
            // side A brings the running balance to 100 - 30 = 70.
            rows = Rows(new Service1().CariEkstre(3, Day, Day.AddDays(1), "120.03"));
            Assert.Equal(2, rows.Count);
            Assert.Equal("DEVIR", rows[0]["aciklama"]);
            Assert.Equal(100.0, rows[0]["Bakiye"]);
            Assert.Equal(Day, rows[1]["tarih"]);
            Assert.Equal(70.0, rows[1]["Bakiye"]);
        }

        [Fact]
        public void CardListFiltersByAccountVknAndTckn()
        {
            SaveCard(4, "120.41", "Acme", "1111111111", "");
            SaveCard(4, "120.42", "Ayse Kaya", "", "22222222222");
            SaveCard(4, "120.43", "Other", "3333333333", "44444444444");

            Assert.Equal("Acme", Rows(new Service1().CardList(4, "120.41", "", ""))[0]["unvani1"]);
            Assert.Equal("Acme", Rows(new Service1().CardList(4, "", "1111111111", "")).Cast<DataRow>().Single()["unvani1"]);
            Assert.Equal("Ayse Kaya", Rows(new Service1().CardList(4, "", "", "22222222222")).Cast<DataRow>().Single()["unvani1"]);
            // With all three filters empty, every card of company 4 is listed, so an empty filter
            // means no filter rather than a match on empty columns.
            Assert.Equal(3, Rows(new Service1().CardList(4, "", "", "")).Count);
        }

        [Fact]
        public void CardDeleteRemovesTheCard()
        {
            SaveCard(5, "120.05", "Acme");
            Assert.Equal(1, new Service1().CardDelete(5, "120.05"));
            Assert.Equal(0, Rows(new Service1().CardList(5, "120.05", "", "")).Count);
        }

        [Fact]
        public void CariDeleteRemovesTheTransaction()
        {
            SaveCard(6, "120.06", "Acme");
            var id = Post(6, "120.06", Day, "B", 100);
            Assert.Equal(1, new Service1().CariDelete(6, id));
            Assert.Equal(0, Rows(new Service1().CariList(6, Day, Day, "120.06")).Count);
        }

        [Fact]
        public void TanimListReturnsTheDefinitionsOfTheAskedType()
        {
            // One definition of type 1 and one of type 2 are inserted; TanimList receives the type
            // as the string "2" and must return only the second.
            StandIn.Insert("CARIHESAP", "INSERT INTO Tanim (Sirketkodu, Tip, Kod, Aciklama) VALUES (@p0, @p1, @p2, @p3)", 7, 1, "IST", "Istanbul");
            StandIn.Insert("CARIHESAP", "INSERT INTO Tanim (Sirketkodu, Tip, Kod, Aciklama) VALUES (@p0, @p1, @p2, @p3)", 7, 2, "USD", "Dolar");

            var rows = Rows(new Service1().TanimList(7, "2"));
            Assert.Equal("USD", rows.Cast<DataRow>().Single()["Kod"]);
        }

        [Fact]
        public void KrediLimitTutarGivesTheLimitAndTheCreditLeft()
        {
            // The limit of 1000, less the 250 posted on side B, leaves 750 of credit.
            SaveCard(8, "120.08", "Acme", limit: 1000);
            Post(8, "120.08", Day, "B", 250);

            var limit = new Service1().KrediLimitTutar(8, "120.08");
            Assert.Equal("OK", limit.Status);
            Assert.Equal(1000, limit.Limit);
            Assert.Equal(750, limit.Kredi);
        }

        [Fact]
        public void BiletListFiltersTheTickets()
        {
            // Only ticket 1001 both falls in Day to Day+1 and has code TK: 1002 has another code
            // and 1003 is nine days later.
            const string sql = "INSERT INTO Bilet (Sirketkodu, BiletNo, Tarih, HyKodu, CariKodu, FaturaNo, Hat) VALUES (9, @p0, @p1, @p2, 'C1', 'F1', 'D')";
            StandIn.Insert("BILET", sql, "1001", Day, "TK");
            StandIn.Insert("BILET", sql, "1002", Day, "PC");
            StandIn.Insert("BILET", sql, "1003", Day.AddDays(9), "TK");

            var rows = Rows(new Service1().BiletList(9, Day, Day.AddDays(1), "", "TK", "", "", ""));
            Assert.Equal("1001", rows.Cast<DataRow>().Single()["BiletNo"]);
        }

        [Fact]
        public void FaturaListTakesTheNumberRangeAndFaturaListSiparisIDTheOrderId()
        {
            const string sql = "INSERT INTO Fatura (Sirketkodu, FaturaNo, Tarih, CariKodu, Hat, SipId) VALUES (10, @p0, @p1, 'C1', 'D', @p2)";
            StandIn.Insert("BILET", sql, "F001", Day, "S-1");
            StandIn.Insert("BILET", sql, "F002", Day, "S-2");
            StandIn.Insert("BILET", sql, "F003", Day, "S-3");

            // The range F002 to F003 includes both ends and leaves out F001; FaturaListSiparisID,
            // with every other filter empty, finds F001 alone by its order id S-1.
            var rows = Rows(new Service1().FaturaList(10, "C1", Day, Day, "F002", "F003", ""));
            Assert.Equal(new[] { "F002", "F003" }, rows.Cast<DataRow>().Select(r => r["FaturaNo"]));
            rows = Rows(new Service1().FaturaListSiparisID(10, "", Day, Day, "", "", "", "S-1"));
            Assert.Equal("F001", rows.Cast<DataRow>().Single()["FaturaNo"]);
        }

        [Fact]
        public void FaturaDetayListGivesTheTicketsOfTheInvoice()
        {
            StandIn.Insert("BILET", "INSERT INTO Fatura (Sirketkodu, FaturaNo, Tarih, CariKodu) VALUES (11, 'F100', @p0, 'C1')", Day);
            const string sql = "INSERT INTO Bilet (Sirketkodu, BiletNo, Tarih, CariKodu, FaturaNo) VALUES (11, @p0, @p1, 'C1', @p2)";
            StandIn.Insert("BILET", sql, "2001", Day, "F100");
            StandIn.Insert("BILET", sql, "2002", Day, "F100");
            // Ticket 2003 is on invoice F101, so the details of F100 must be exactly 2001 and
            // 2002, in that order.
            StandIn.Insert("BILET", sql, "2003", Day, "F101");

            var rows = Rows(new Service1().FaturaDetayList(11, Day, "C1", "F100"));
            Assert.Equal(new[] { "2001", "2002" }, rows.Cast<DataRow>().Select(r => r["BiletNo"]));
        }

        /// <summary>
        /// Inserts template id with four fields whose codes S1, D1, M1 and B1 are the ones
        /// ProfileJson fills.
        /// </summary>
        private static void AddTemplate(int id)
        {
            StandIn.Insert("CARIHESAP", "INSERT INTO Sablon (Id, Adi) VALUES (@p0, @p1)", id, "Yolcu " + id);
            foreach (var field in new[] { "S1", "D1", "M1", "B1" })
            {
                StandIn.Insert("CARIHESAP", "INSERT INTO Profil_Sablon (SablonId, AlanId, AlanAdi, Zorunlu) VALUES (@p0, @p1, @p2, 'E')", id, field, "Alan " + field);
            }
        }

        /// <summary>
        /// Holds one value per template field: a text, a date string, a decimal number and an
        /// integer.
        /// </summary>
        private const string ProfileJson = "{\"profildata\":[{\"fieldcode\":\"S1\",\"fielddata\":\"Ayse\"},{\"fieldcode\":\"D1\",\"fielddata\":\"2026-03-10\"},"
            + "{\"fieldcode\":\"M1\",\"fielddata\":12.5},{\"fieldcode\":\"B1\",\"fielddata\":7}]}";

        [Fact]
        public void ProfileTempletesListTheTemplateAndTheTypesOfItsFields()
        {
            AddTemplate(12);
            Assert.Equal("Yolcu 12", Rows(new Service1().ProfileTempleteList(12)).Cast<DataRow>().Single()["Adi"]);
            var rows = Rows(new Service1().ProfileTempleteDetailList(12));
            Assert.Equal(new[] { "String", "Datetime", "Money", "Integer" }, rows.Cast<DataRow>().Select(r => r["AlanTip"]));
        }

        [Fact]
        public void ProfileDataImportReturnsTheNewId()
        {
            AddTemplate(13);
            Assert.True(new Service1().ProfileDataImport(13, ProfileJson) > 0);
        }

        [Fact]
        public void ProfileDataListReturnsTheTypedFields()
        {
            AddTemplate(14);
            int first = new Service1().ProfileDataImport(14, ProfileJson);
            // A second import with only S1 makes two records for template 14; id 0 must list both,
            // and the first id only that one.
            new Service1().ProfileDataImport(14, "{\"profildata\":[{\"fieldcode\":\"S1\",\"fielddata\":\"Veli\"}]}");

            Assert.Equal(2, new Service1().ProfileDataList(14, 0).Count);
            var data = new Service1().ProfileDataList(14, first).Single();
            Assert.Equal(first, data.DataID);
            // The JSON values must come back typed by field: a string, a DateTime equal to Day, a
            // double 12.5 and an int 7, with D1 reported as Datetime.
            Assert.Equal(new object[] { "Ayse", Day, 12.5, 7 }, data.FieldList.Select(f => f.FieldData));
            Assert.Equal("Datetime", data.FieldList[1].FieldInfos.FieldType);
        }

        [Fact]
        public void EmptyOrUnknownInputsSaveAndFindNothing()
        {
            // Company 15 has no cards. An empty account code is not saved, and posting, deleting,
            // the limit lookup and an empty profile import on unknown keys must give 0, a null
            // status or an empty list, without throwing.
            Assert.Equal(0, SaveCard(15, "", "Acme"));
            Assert.Equal(0, Rows(new Service1().CardList(15, "", "", "")).Count);
            Assert.Equal("0", Post(15, "120.99", Day, "B", 100));
            Assert.Equal(0, new Service1().CardDelete(15, "120.99"));
            Assert.Equal(0, new Service1().CariDelete(15, "999999"));

            var limit = new Service1().KrediLimitTutar(15, "120.99");
            Assert.Null(limit.Status);
            Assert.Equal(0, limit.Limit);
            Assert.Equal(0, limit.Kredi);

            Assert.Equal(0, new Service1().ProfileDataImport(15, "{\"profildata\":[]}"));
            Assert.Empty(new Service1().ProfileDataList(15, 0));
        }
    }
}
