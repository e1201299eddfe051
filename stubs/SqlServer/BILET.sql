-- BILET for the SQL Server stand-in: its tables, then its stored procedures in SQLite, each after a
-- line "-- PROC name [another name]".
CREATE TABLE IF NOT EXISTS Bilet (Sirketkodu INT, BiletNo NVARCHAR(10), Tarih DATETIME, HyKodu NVARCHAR(3), CariKodu NVARCHAR(25),
  FaturaNo NVARCHAR(25), Hat NVARCHAR(1), Yolcu NVARCHAR(100), Tutar MONEY);
CREATE TABLE IF NOT EXISTS Fatura (Sirketkodu INT, FaturaNo NVARCHAR(25), Tarih DATETIME, CariKodu NVARCHAR(50), Hat NVARCHAR(1),
  SipId NVARCHAR(100), Tutar MONEY);
-- PROC Sp_BiletListe
SELECT * FROM Bilet WHERE Sirketkodu = @sirketkodu AND Tarih BETWEEN @tarih1 AND @tarih2
  AND coalesce(@biletno, '') IN ('', BiletNo) AND coalesce(@hykodu, '') IN ('', HyKodu) AND coalesce(@carikodu, '') IN ('', CariKodu)
  AND coalesce(@faturano, '') IN ('', FaturaNo) AND coalesce(@hat, '') IN ('', Hat) ORDER BY Tarih, BiletNo;
-- PROC Sp_FatList Sp_FatListSipid
SELECT * FROM Fatura WHERE Sirketkodu = @sirketkodu AND Tarih BETWEEN @tarih1 AND @tarih2
  AND coalesce(@carikod, '') IN ('', CariKodu) AND coalesce(@hat, '') IN ('', Hat) AND coalesce(@sipid, '') IN ('', SipId)
  AND FaturaNo >= coalesce(@fatno1, '') AND (coalesce(@fatno2, '') = '' OR FaturaNo <= @fatno2) ORDER BY FaturaNo;
-- PROC Sp_FatDetayListe
SELECT b.* FROM Bilet b JOIN Fatura f ON f.Sirketkodu = b.Sirketkodu AND f.FaturaNo = b.FaturaNo AND f.CariKodu = b.CariKodu
WHERE f.Sirketkodu = @sirketkodu AND f.Tarih = @fattar AND f.CariKodu = @carikodu AND f.FaturaNo = @faturano ORDER BY b.BiletNo;
