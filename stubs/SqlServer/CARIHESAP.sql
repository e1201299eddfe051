-- CARIHESAP for the SQL Server stand-in: its tables, then its stored procedures in SQLite, each after a
-- line "-- PROC name [another name]". A SELECT whose columns are all named after output parameters sets them.
CREATE TABLE IF NOT EXISTS Kart (Sirketkodu INT, Id NVARCHAR(50), unvani1 NVARCHAR(100), unvani2 NVARCHAR(100),
  tel1 NVARCHAR(15), tel2 NVARCHAR(15), tel3 NVARCHAR(15), email NVARCHAR(50), hesapgrubu NVARCHAR(3), adres NVARCHAR(250),
  postakodu NVARCHAR(20), ilce_il NVARCHAR(100), ulke NVARCHAR(50), vergidairesi NVARCHAR(50), vergino NVARCHAR(25),
  tckimlikno NVARCHAR(50), reservemuhcode NVARCHAR(50), reservecaricode NVARCHAR(50), PerFirstName NVARCHAR(50),
  PerFamilyName NVARCHAR(50), PerTitle NVARCHAR(50), PerMiddleName NVARCHAR(50), PerNameSuffix NVARCHAR(50), Ea_sendtype INT,
  usepostlabel INT, arkmancode NVARCHAR(50), invoicetype INT, invoicepassenger VARCHAR(1), kredilimit MONEY,
  PRIMARY KEY (Sirketkodu, Id));
CREATE TABLE IF NOT EXISTS Cari (Id INTEGER PRIMARY KEY AUTOINCREMENT, Sirketkodu INT, hesapkodu NVARCHAR(25), tarih DATETIME,
  evraktip NVARCHAR(5), evrakno NVARCHAR(25), referans NVARCHAR(25), aciklama NVARCHAR(200), vade DATETIME, ba NVARCHAR(1),
  tutar MONEY, dovizcins NVARCHAR(3), doviztutar MONEY, kur MONEY, poskod NVARCHAR(5), masraf NVARCHAR(50));
CREATE TABLE IF NOT EXISTS Tanim (Sirketkodu INT, Tip INT, Kod NVARCHAR(25), Aciklama NVARCHAR(100));
CREATE TABLE IF NOT EXISTS Sablon (Id INTEGER PRIMARY KEY, Adi NVARCHAR(100));
CREATE TABLE IF NOT EXISTS Profil_Sablon (Id INTEGER PRIMARY KEY AUTOINCREMENT, SablonId INT, AlanId NVARCHAR(10),
  AlanAdi NVARCHAR(100), Zorunlu NVARCHAR(1));
CREATE TABLE IF NOT EXISTS Profil (Id INTEGER PRIMARY KEY AUTOINCREMENT, SablonId INT, S1 NVARCHAR(250), S2 NVARCHAR(250),
  S3 NVARCHAR(250), D1 DATETIME, M1 MONEY, B1 INT);
-- PROC SP_SaveCard_Web SP_SaveCard_Web_Beta
INSERT OR REPLACE INTO Kart SELECT @Sirketkodu, @Id, @unvani1, @unvani2, @tel1, @tel2, @tel3, @email, @hesapgrubu, @adres,
  @postakodu, @ilce_il, @ulke, @vergidairesi, @vergino, @tckimlikno, @reservemuhcode, @reservecaricode, @PerFirstName,
  @PerFamilyName, @PerTitle, @PerMiddleName, @PerNameSuffix, @Ea_sendtype, @usepostlabel, @arkmancode, @invoicetype,
  @invoicepassenger, coalesce(@kredilimit, (SELECT kredilimit FROM Kart WHERE Sirketkodu = @Sirketkodu AND Id = @Id))
  WHERE coalesce(@Id, '') <> '';
SELECT changes() AS [Return];
-- PROC Sp_CardList
SELECT * FROM Kart WHERE Sirketkodu = @companycode AND coalesce(@account, '') IN ('', Id)
  AND coalesce(@vkn, '') IN ('', vergino) AND coalesce(@tck, '') IN ('', tckimlikno);
-- PROC Sp_CardDelete
DELETE FROM Kart WHERE Sirketkodu = @companycode AND Id = @account;
SELECT changes() AS [Return];
-- PROC Sp_CariKayit_Service
INSERT INTO Cari (Sirketkodu, hesapkodu, tarih, evraktip, evrakno, referans, aciklama, vade, ba, tutar, dovizcins, doviztutar,
  kur, poskod, masraf) SELECT @Sirketkodu, @hesapkodu, @tarih, @evraktip, @evrakno, @referans, @aciklama, @vade, @ba, @tutar,
  @dovizcins, @doviztutar, @kur, @poskod, @masraf FROM Kart WHERE Sirketkodu = @Sirketkodu AND Id = @hesapkodu;
SELECT last_insert_rowid() AS recordid WHERE changes() > 0;
-- PROC Sp_CariDelete
DELETE FROM Cari WHERE Sirketkodu = @companycode AND Id = @recordid;
SELECT changes() AS [Return];
-- PROC Sp_Ekstre
SELECT Id, tarih, evraktip, evrakno, referans, aciklama, vade, Borc, Alacak, sum(Borc - Alacak) OVER (ORDER BY tarih, Id) AS Bakiye
FROM (SELECT *, iif(ba = 'B', tutar, 0) * 1.0 AS Borc, iif(ba = 'A', tutar, 0) * 1.0 AS Alacak FROM Cari
  WHERE Sirketkodu = @sirketkodu AND hesapkodu = @carikod AND tarih BETWEEN @tarih1 AND @tarih2) ORDER BY tarih, Id;
-- PROC Sp_Ekstre_Devir
SELECT Id, tarih, evraktip, evrakno, referans, aciklama, vade, Borc, Alacak, sum(Borc - Alacak) OVER (ORDER BY s, tarih, Id) AS Bakiye
FROM (SELECT 0 AS s, NULL AS Id, @tarih1 AS tarih, NULL AS evraktip, NULL AS evrakno, NULL AS referans, 'DEVIR' AS aciklama,
    NULL AS vade, total(iif(ba = 'B', tutar, 0)) AS Borc, total(iif(ba = 'A', tutar, 0)) AS Alacak FROM Cari
    WHERE Sirketkodu = @sirketkodu AND hesapkodu = @carikod AND tarih < @tarih1
  UNION ALL SELECT 1, Id, tarih, evraktip, evrakno, referans, aciklama, vade, iif(ba = 'B', tutar, 0) * 1.0, iif(ba = 'A', tutar, 0) * 1.0
    FROM Cari WHERE Sirketkodu = @sirketkodu AND hesapkodu = @carikod AND tarih BETWEEN @tarih1 AND @tarih2)
ORDER BY s, tarih, Id;
-- PROC GetKrediLimit
SELECT iif(kredi >= 0, 'OK', 'LMT') AS status, kredilimit AS "limit", kredi FROM (SELECT kredilimit, kredilimit - (SELECT
  total(CASE ba WHEN 'B' THEN tutar WHEN 'A' THEN -tutar END) FROM Cari c WHERE c.Sirketkodu = k.Sirketkodu AND c.hesapkodu = k.Id)
  AS kredi FROM Kart k WHERE Sirketkodu = @sirketkodu AND Id = @Hesapkodu);
-- PROC Sp_TanimList
SELECT Tip, Kod, Aciklama FROM Tanim WHERE Sirketkodu = @sirketkodu AND Tip = @tip ORDER BY Kod;
-- PROC sp_ProfilSablonList
SELECT Id, Adi FROM Sablon WHERE @SablonId = 0 OR Id = @SablonId ORDER BY Id;
-- PROC sp_ProfilSablonDetayList
SELECT Id, AlanId, AlanAdi, Zorunlu, CASE substr(AlanId, 1, 1) WHEN 'S' THEN 'String' WHEN 'D' THEN 'Datetime'
  WHEN 'M' THEN 'Money' WHEN 'B' THEN 'Integer' END AS AlanTip FROM Profil_Sablon WHERE SablonId = @SablonId ORDER BY Id;
