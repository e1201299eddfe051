/*
 * Exposes SOAP operations that pass caller values to stored procedures in two databases and return
 * their output parameters or result sets. The "CARIHESAP" connection string serves card, ledger,
 * credit-limit and profile operations, and "BILET" serves ticket and invoice listings. Most web
 * methods follow one pattern: open a ClassDAL on a connection string, build a SqlParameter array
 * with its SetParameter, run one procedure, read an output value or DataSet, and dispose the
 * ClassDAL in a finally block. The profile methods differ: ProfileDataImport builds a
 * parameterised INSERT from JSON on its own SqlConnection. ProfileDataList reads the template's
 * field definitions first, then maps each Profil row onto those fields through the lazily created
 * ServiceCari.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Text;


namespace CariImport
{
    /// <summary>
    /// The class holds no state between calls apart from the lazily created SqlService instances
    /// and the empty fallback connection strings, so each operation depends only on its arguments
    /// and configuration.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Service1 : System.Web.Services.WebService
    {
        /// <summary>
        /// Backing stores for the lazy ServiceBilet and ServiceCari getters. Because they have
        /// public setters, a caller can assign its own SqlService before first use, and the getters
        /// will then return it instead of building one from configuration.
        /// </summary>
        public SqlService _ServiceBilet { get; set; }
        public SqlService _ServiceCari { get; set; }

        /// <summary>
        /// Creates the SqlService for the "BILET" connection string on first read and then returns
        /// the same instance for later reads on this object.
        /// </summary>
        public SqlService ServiceBilet
        {
            get
            {
                if (_ServiceBilet == null)
                    _ServiceBilet = new SqlService(ConfigurationManager.ConnectionStrings["BILET"].ToString());
                return _ServiceBilet;
            }
        }
        /// <summary>
        /// Creates the SqlService for the "CARIHESAP" connection string on first read and then
        /// returns the same instance. ProfileDataList and ProfileTempleteDetailListTest both use
        /// this one instance, in turn.
        /// </summary>
        public SqlService ServiceCari
        {
            get
            {
                if (_ServiceCari == null)
                    _ServiceCari = new SqlService(ConfigurationManager.ConnectionStrings["CARIHESAP"].ToString());
                return _ServiceCari;
            }
        }
        /// <summary>
        /// Fallback values that myConnString and myConnString2 return when the matching
        /// configuration entry is absent or empty. Nothing in this class assigns them, so in that
        /// case the fallback is an empty string.
        /// </summary>
        string _myConnString = "";
        string _myConnString2 = "";


        /// <summary>
        /// Returns the "CARIHESAP" connection string. It checks for a missing entry first, so an
        /// absent entry yields the fallback instead of a null dereference.
        /// </summary>
        public string myConnString
        {
            get
            {
                if (ConfigurationManager.ConnectionStrings["CARIHESAP"] != null && !string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["CARIHESAP"].ToString()))
                    return ConfigurationManager.ConnectionStrings["CARIHESAP"].ToString();
                else
                    return _myConnString;
            }
        }

        /// <summary>
        /// Same lookup as myConnString, but for the "BILET" entry. The ticket and invoice list
        /// methods open their ClassDAL with this value.
        /// </summary>
        public string myConnString2
        {
            get
            {
                if (ConfigurationManager.ConnectionStrings["BILET"] != null && !string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["BILET"].ToString()))
                    return ConfigurationManager.ConnectionStrings["BILET"].ToString();
                else
                    return _myConnString2;
            }
        }


        [WebMethod]
        public int CardImport(int sirketkodu, string id, string unvani1, string unvani2,
          string tel1, string tel2, string tel3, string email, string hesapgrup, string adres,
         string postakod, string ililce, string ulke, string vergid, string vergino, string tckimlikno,
         string reservemuhcode, string reservecaricode,
            //Ek Alanlar
         string PerFirstName, string PerFamilyName, string PerTitle, string PerMiddleName, string PerNameSuffix, int Ea_sendtype,
         int usepostlabel, string arkmancode, int invoicetype, string inovicepassenger, double kredilimit)
        {
            // Starts at 0, so the caller gets 0 whenever the procedure leaves @Return unset.
            int result = 0;
            // The ClassDAL is created outside the try block, so a failing constructor is not
            // followed by a Dispose call on a null reference.
            var cs = new ClassDAL(myConnString);
            try
            {
                // The parameter names must match those declared by SP_SaveCard_Web. The final
                // @Return entry is an output parameter with an initial value of 0, and the
                // procedure fills it.
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@Sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@Id",SqlDbType.NVarChar,50,ParameterDirection.Input,id),
                cs.SetParameter("@unvani1",SqlDbType.NVarChar,100,ParameterDirection.Input,unvani1),
                cs.SetParameter("@unvani2",SqlDbType.NVarChar,100,ParameterDirection.Input,unvani2),
                cs.SetParameter("@tel1",SqlDbType.NVarChar,15,ParameterDirection.Input,tel1),
                cs.SetParameter("@tel2",SqlDbType.NVarChar,15,ParameterDirection.Input,tel2),
                cs.SetParameter("@tel3",SqlDbType.NVarChar,15,ParameterDirection.Input,tel3),
                cs.SetParameter("@email",SqlDbType.NVarChar,50,ParameterDirection.Input,email),
                cs.SetParameter("@hesapgrubu",SqlDbType.NVarChar,3,ParameterDirection.Input,hesapgrup),
                cs.SetParameter("@adres",SqlDbType.NVarChar,250,ParameterDirection.Input,adres),
                cs.SetParameter("@postakodu",SqlDbType.NVarChar,20,ParameterDirection.Input,postakod),
                cs.SetParameter("@ilce_il",SqlDbType.NVarChar,100,ParameterDirection.Input,ililce),
                cs.SetParameter("@ulke",SqlDbType.NVarChar,50,ParameterDirection.Input,ulke),
                cs.SetParameter("@vergidairesi",SqlDbType.NVarChar,50,ParameterDirection.Input,vergid),
                cs.SetParameter("@vergino",SqlDbType.NVarChar,25,ParameterDirection.Input,vergino),
                cs.SetParameter("@tckimlikno",SqlDbType.NVarChar,50,ParameterDirection.Input,tckimlikno),
                cs.SetParameter("@reservemuhcode",SqlDbType.NVarChar,50,ParameterDirection.Input,reservemuhcode),
                cs.SetParameter("@reservecaricode",SqlDbType.NVarChar,50,ParameterDirection.Input,reservecaricode),
                //Ek Alanlar
                            cs.SetParameter("@PerFirstName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerFirstName),
                            cs.SetParameter("@PerFamilyName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerFamilyName),
                            cs.SetParameter("@PerTitle",SqlDbType.NVarChar,50,ParameterDirection.Input,PerTitle),
                            cs.SetParameter("@PerMiddleName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerMiddleName),
                            cs.SetParameter("@PerNameSuffix",SqlDbType.NVarChar,50,ParameterDirection.Input,PerNameSuffix),
                            cs.SetParameter("@Ea_sendtype",SqlDbType.Int,0,ParameterDirection.Input,Ea_sendtype),
                            cs.SetParameter("@usepostlabel",SqlDbType.Int,0,ParameterDirection.Input,usepostlabel),
                            cs.SetParameter("@arkmancode",SqlDbType.NVarChar,50,ParameterDirection.Input,arkmancode),
                            cs.SetParameter("@invoicetype",SqlDbType.Int,0,ParameterDirection.Input,invoicetype),
                            cs.SetParameter("@invoicepassenger",SqlDbType.VarChar,1,ParameterDirection.Input,inovicepassenger),
                            cs.SetParameter("@kredilimit",SqlDbType.Money,0,ParameterDirection.Input,kredilimit),
                            cs.SetParameter("@Return",SqlDbType.Int,0,ParameterDirection.Output,0)
                            };
                // ExecSProcRets returns a collection indexed by parameter name. The method reads
                // the output parameter back through that collection once the procedure has run.
                var output = cs.ExecSProcRets("SP_SaveCard_Web", paramArray);
                // Checks for DBNull before converting, because Convert.ToInt32 would throw on
                // DBNull.
                if (output["@Return"].Value != DBNull.Value)
                {
                    result = Convert.ToInt32(output["@Return"].Value);
                }
            }
            finally
            {
                // Runs even when building parameters or executing the procedure throws. The
                // exception still propagates to the SOAP caller after disposal.
                cs.Dispose();
            }



            return result;
        }


        /// <summary>
        /// Identical to CardImport except that it has no kredilimit argument and calls
        /// SP_SaveCard_Web_Beta. Changes to the shared parameters must be made in both methods to
        /// keep them in step.
        /// </summary>
        [WebMethod]
        public int CardImportBeta(int sirketkodu, string id, string unvani1, string unvani2,
          string tel1, string tel2, string tel3, string email, string hesapgrup, string adres,
         string postakod, string ililce, string ulke, string vergid, string vergino, string tckimlikno,
         string reservemuhcode, string reservecaricode,
            //Ek Alanlar
         string PerFirstName, string PerFamilyName, string PerTitle, string PerMiddleName, string PerNameSuffix, int Ea_sendtype,
         int usepostlabel, string arkmancode, int invoicetype, string inovicepassenger)
        {
            int result = 0;
            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@Sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@Id",SqlDbType.NVarChar,50,ParameterDirection.Input,id),
                cs.SetParameter("@unvani1",SqlDbType.NVarChar,100,ParameterDirection.Input,unvani1),
                cs.SetParameter("@unvani2",SqlDbType.NVarChar,100,ParameterDirection.Input,unvani2),
                cs.SetParameter("@tel1",SqlDbType.NVarChar,15,ParameterDirection.Input,tel1),
                cs.SetParameter("@tel2",SqlDbType.NVarChar,15,ParameterDirection.Input,tel2),
                cs.SetParameter("@tel3",SqlDbType.NVarChar,15,ParameterDirection.Input,tel3),
                cs.SetParameter("@email",SqlDbType.NVarChar,50,ParameterDirection.Input,email),
                cs.SetParameter("@hesapgrubu",SqlDbType.NVarChar,3,ParameterDirection.Input,hesapgrup),
                cs.SetParameter("@adres",SqlDbType.NVarChar,250,ParameterDirection.Input,adres),
                cs.SetParameter("@postakodu",SqlDbType.NVarChar,20,ParameterDirection.Input,postakod),
                cs.SetParameter("@ilce_il",SqlDbType.NVarChar,100,ParameterDirection.Input,ililce),
                cs.SetParameter("@ulke",SqlDbType.NVarChar,50,ParameterDirection.Input,ulke),
                cs.SetParameter("@vergidairesi",SqlDbType.NVarChar,50,ParameterDirection.Input,vergid),
                cs.SetParameter("@vergino",SqlDbType.NVarChar,25,ParameterDirection.Input,vergino),
                cs.SetParameter("@tckimlikno",SqlDbType.NVarChar,50,ParameterDirection.Input,tckimlikno),
                cs.SetParameter("@reservemuhcode",SqlDbType.NVarChar,50,ParameterDirection.Input,reservemuhcode),
                cs.SetParameter("@reservecaricode",SqlDbType.NVarChar,50,ParameterDirection.Input,reservecaricode),
                //Ek Alanlar
                            cs.SetParameter("@PerFirstName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerFirstName),
                            cs.SetParameter("@PerFamilyName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerFamilyName),
                            cs.SetParameter("@PerTitle",SqlDbType.NVarChar,50,ParameterDirection.Input,PerTitle),
                            cs.SetParameter("@PerMiddleName",SqlDbType.NVarChar,50,ParameterDirection.Input,PerMiddleName),
                            cs.SetParameter("@PerNameSuffix",SqlDbType.NVarChar,50,ParameterDirection.Input,PerNameSuffix),
                            cs.SetParameter("@Ea_sendtype",SqlDbType.Int,0,ParameterDirection.Input,Ea_sendtype),
                            cs.SetParameter("@usepostlabel",SqlDbType.Int,0,ParameterDirection.Input,usepostlabel),
                            cs.SetParameter("@arkmancode",SqlDbType.NVarChar,50,ParameterDirection.Input,arkmancode),
                            cs.SetParameter("@invoicetype",SqlDbType.Int,0,ParameterDirection.Input,invoicetype),
                            cs.SetParameter("@invoicepassenger",SqlDbType.VarChar,1,ParameterDirection.Input,inovicepassenger),
                            cs.SetParameter("@Return",SqlDbType.Int,0,ParameterDirection.Output,0)
                            };
                // Only the procedure name differs from CardImport. The @Return handling and the 0
                // default are the same.
                var output = cs.ExecSProcRets("SP_SaveCard_Web_Beta", paramArray);
                if (output["@Return"].Value != DBNull.Value)
                {
                    result = Convert.ToInt32(output["@Return"].Value);
                }
            }
            finally
            {
                cs.Dispose();
            }



            return result;
        }

        [WebMethod]
        public string CariImport(int sirketkodu, string hesapkodu, DateTime tarih, string evraktip, string evrakno, string referans, string aciklama, DateTime vade, string ba, double tutar, string dovizcins, double doviztutar, double kur, string poskod, string masraf)
        {
            // A string default, because the procedure identifies the record by the NVarChar
            // @recordid output rather than by a number.
            string result = "0";

            var cs = new ClassDAL(myConnString);
            try
            {
                // Only the first fifteen parameters come from the caller. The rest are fixed:
                // counter-account and optional fields are sent as DBNull, amounts such as @brut,
                // @kdv and @iskonto as 0, and the single-character flags @muhent, @nereden and
                // @tip as 'E', 'C' and 'S'. @extarih reuses tarih. @evrktip, @odemekod and
                // @recordid are outputs.
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@Sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@hesapkodu",SqlDbType.NVarChar,25,ParameterDirection.Input,hesapkodu),
                cs.SetParameter("@tarih",SqlDbType.DateTime,0,ParameterDirection.Input,tarih),
                cs.SetParameter("@evraktip",SqlDbType.NVarChar,5,ParameterDirection.Input,evraktip),
                cs.SetParameter("@evrakno",SqlDbType.NVarChar,25,ParameterDirection.Input,evrakno),
                cs.SetParameter("@referans",SqlDbType.NVarChar,25,ParameterDirection.Input,referans),
                cs.SetParameter("@aciklama",SqlDbType.NVarChar,200,ParameterDirection.Input,aciklama),
                cs.SetParameter("@vade",SqlDbType.DateTime,50,ParameterDirection.Input,vade),
                cs.SetParameter("@ba",SqlDbType.NVarChar,1,ParameterDirection.Input,ba),
                cs.SetParameter("@tutar",SqlDbType.Money,0,ParameterDirection.Input,tutar),
                cs.SetParameter("@dovizcins",SqlDbType.NVarChar,3,ParameterDirection.Input,dovizcins),
                cs.SetParameter("@doviztutar",SqlDbType.Money,0,ParameterDirection.Input,doviztutar),
                cs.SetParameter("@kur",SqlDbType.Money,0,ParameterDirection.Input,kur),
                cs.SetParameter("@poskod",SqlDbType.NVarChar,5,ParameterDirection.Input,poskod),
                cs.SetParameter("@masraf",SqlDbType.NVarChar,50,ParameterDirection.Input,masraf),
                cs.SetParameter("@karsihesap",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsikebir",SqlDbType.NVarChar,3,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsigrup",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsimuavin",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@muhent",SqlDbType.NVarChar,1,ParameterDirection.Input,'E'),
                cs.SetParameter("@kdvoran",SqlDbType.Float,0,ParameterDirection.Input,0),
                cs.SetParameter("@brut",SqlDbType.Money,0,ParameterDirection.Input,0),
                cs.SetParameter("@iskonto",SqlDbType.Money,0,ParameterDirection.Input,0),
                cs.SetParameter("@kdv",SqlDbType.Money,0,ParameterDirection.Input,0),
                cs.SetParameter("@nereden",SqlDbType.NVarChar,3,ParameterDirection.Input,'C'),
                cs.SetParameter("@kayittar",SqlDbType.NVarChar,3,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@kayitkul",SqlDbType.NVarChar,3,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@tip",SqlDbType.NVarChar,1,ParameterDirection.Input,'S'),
                cs.SetParameter("@exsirano",SqlDbType.Int,0,ParameterDirection.Input,0),
                cs.SetParameter("@extarih",SqlDbType.DateTime,0,ParameterDirection.Input,tarih),
                cs.SetParameter("@byolu",SqlDbType.NVarChar,3,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@tanimid",SqlDbType.Int,0,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@taksitposkod",SqlDbType.Int,0,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@bankakod",SqlDbType.NVarChar,5,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@taksitkodlabel",SqlDbType.NVarChar,10,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@ceksirano",SqlDbType.Int,0,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@cstip",SqlDbType.NVarChar,1,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsicari",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsievrak",SqlDbType.NVarChar,5,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsidvztip",SqlDbType.NVarChar,5,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsikur",SqlDbType.Money,0,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsidvztutar",SqlDbType.Money,0,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@karsiaciklama",SqlDbType.NVarChar,250,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@firmakart",SqlDbType.NVarChar,20,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@BolumKodu",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@XHyolu",SqlDbType.NVarChar,3,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@XBiletNo",SqlDbType.NVarChar,10,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@evrktip",SqlDbType.NVarChar,5,ParameterDirection.Output,0),
                cs.SetParameter("@odemekod",SqlDbType.BigInt,0,ParameterDirection.Output,0),
                cs.SetParameter("@recordid",SqlDbType.NVarChar,255,ParameterDirection.Output,DBNull.Value)
            };
                // Of the three output parameters, only @recordid is read; @evrktip and @odemekod
                // are left unused here.
                var output = cs.ExecSProcRets("Sp_CariKayit_Service", paramArray);
                // Convert.ToString is reached only for a non-null value. For example, an output of
                // "A123" is returned as "A123", and NULL leaves the "0" default.
                if (output["@recordid"].Value != DBNull.Value)
                {
                    result = Convert.ToString(output["@recordid"].Value);
                }
            }
            finally
            {
                cs.Dispose();
            }

            return result;
        }




        /// <summary>
        /// Returns the DataSet produced by Sp_TanimList for a company and a type code.
        /// </summary>
        [WebMethod]
        public DataSet TanimList(int sirketkodu, string tip)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                // tip arrives as a string but is declared as an Int parameter. The value must
                // therefore be convertible to an integer when the command runs, or execution
                // fails.
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@tip",SqlDbType.Int,0,ParameterDirection.Input,tip)
            };
                // GetDataSet is called inside the try block, so the ClassDAL is disposed whether
                // or not filling the DataSet succeeds.
                result = cs.GetDataSet("Sp_TanimList", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns the Sp_Ekstre result for one account code over the period tarih1 to tarih2.
        /// </summary>
        [WebMethod]
        public DataSet CariList(int sirketkodu, DateTime tarih1, DateTime tarih2, string carikod)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                // Only the company, the two dates and carikod come from the caller. @masraf,
                // @refplus and @refminus go as DBNull, and @tsfatno and @anaalt as the character
                // '0'. CariEkstre sends the same set.
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@tarih1",SqlDbType.DateTime,0,ParameterDirection.Input,tarih1),
                cs.SetParameter("@tarih2",SqlDbType.DateTime,0,ParameterDirection.Input,tarih2),
                cs.SetParameter("@masraf",SqlDbType.NVarChar,25,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@refplus",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@refminus",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@tsfatno",SqlDbType.NVarChar,1,ParameterDirection.Input,'0'),
                cs.SetParameter("@carikod",SqlDbType.NVarChar,50,ParameterDirection.Input,carikod),
                cs.SetParameter("@anaalt",SqlDbType.NVarChar,50,ParameterDirection.Input,'0')
            };
                // This is the only line that differs from CariEkstre, which calls Sp_Ekstre_Devir
                // with the same parameters.
                result = cs.GetDataSet("Sp_Ekstre", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Same inputs and fixed values as CariList, but the DataSet comes from Sp_Ekstre_Devir.
        /// </summary>
        [WebMethod]
        public DataSet CariEkstre(int sirketkodu, DateTime tarih1, DateTime tarih2, string carikod)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@tarih1",SqlDbType.DateTime,0,ParameterDirection.Input,tarih1),
                cs.SetParameter("@tarih2",SqlDbType.DateTime,0,ParameterDirection.Input,tarih2),
                cs.SetParameter("@masraf",SqlDbType.NVarChar,25,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@refplus",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@refminus",SqlDbType.NVarChar,50,ParameterDirection.Input,DBNull.Value),
                cs.SetParameter("@tsfatno",SqlDbType.NVarChar,1,ParameterDirection.Input,'0'),
                cs.SetParameter("@carikod",SqlDbType.NVarChar,50,ParameterDirection.Input,carikod),
                cs.SetParameter("@anaalt",SqlDbType.NVarChar,50,ParameterDirection.Input,'0')
            };
                // Whatever tables Sp_Ekstre_Devir returns are passed back unchanged in the
                // DataSet.
                result = cs.GetDataSet("Sp_Ekstre_Devir", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Looks up cards through Sp_CardList by account, vkn and tck, and returns the procedure's
        /// result sets unchanged.
        /// </summary>
        [WebMethod]
        public DataSet CardList(int companycode, string account, string vkn, string tck)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@companycode",SqlDbType.Int,0,ParameterDirection.Input,companycode),
                cs.SetParameter("@account",SqlDbType.NVarChar,50,ParameterDirection.Input,account),
                cs.SetParameter("@vkn",SqlDbType.NVarChar,50,ParameterDirection.Input,vkn),
                cs.SetParameter("@tck",SqlDbType.NVarChar,50,ParameterDirection.Input,tck)
            };
                result = cs.GetDataSet("Sp_CardList", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Deletes a card through Sp_CardDelete and returns its Return output, or 0 when that
        /// output is NULL.
        /// </summary>
        [WebMethod]
        public int CardDelete(int companycode, string account)
        {
            int result = 0;

            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@companycode",SqlDbType.Int,0,ParameterDirection.Input,companycode),
                cs.SetParameter("@account",SqlDbType.NVarChar,50,ParameterDirection.Input,account),
                cs.SetParameter("@Return",SqlDbType.Int,0,ParameterDirection.Output,0)
            };
                var output = cs.ExecSProcRets("Sp_CardDelete", paramArray);
                // The lookup uses "@return" while the parameter was created as "@Return". The read
                // therefore depends on how the returned collection matches names.
                if (output["@return"].Value != DBNull.Value)
                {
                    result = Convert.ToInt32(output["@return"].Value);
                }
            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Deletes a ledger record through Sp_CariDelete, using the recordid string that CariImport
        /// returned. It returns the Return output, or 0 when that output is NULL.
        /// </summary>
        [WebMethod]
        public int CariDelete(int companycode, string recordid)
        {
            int result = 0;

            var cs = new ClassDAL(myConnString);
            try
            {
                // @recordid is declared NVarChar 255 here, which is the same declaration as
                // CariImport's output, so an id returned by CariImport can be passed straight
                // back.
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@companycode",SqlDbType.Int,0,ParameterDirection.Input,companycode),
                cs.SetParameter("@recordid",SqlDbType.NVarChar,255,ParameterDirection.Input,recordid),
                cs.SetParameter("@Return",SqlDbType.Int,0,ParameterDirection.Output,0)
            };
                var output = cs.ExecSProcRets("Sp_CariDelete", paramArray);
                if (output["@return"].Value != DBNull.Value)
                {
                    result = Convert.ToInt32(output["@return"].Value);
                }
            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Lists tickets from the "BILET" database through Sp_BiletListe, filtered by date range,
        /// ticket number, hykodu, account, invoice number and hat.
        /// </summary>
        [WebMethod]
        public DataSet BiletList(int sirketkodu, DateTime tarih1, DateTime tarih2, string biletno, string hykodu, string carikod, string faturano, string hat)
        {
            DataSet result;
            // Uses myConnString2, unlike the card and ledger methods, because this procedure is
            // called on the "BILET" connection.
            var cs = new ClassDAL(myConnString2);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@tarih1",SqlDbType.DateTime,0,ParameterDirection.Input,tarih1),
                cs.SetParameter("@tarih2",SqlDbType.DateTime,0,ParameterDirection.Input,tarih2),
                cs.SetParameter("@biletno",SqlDbType.NVarChar,10,ParameterDirection.Input,biletno),
                cs.SetParameter("@hykodu",SqlDbType.NVarChar,3,ParameterDirection.Input,hykodu),
                cs.SetParameter("@carikodu",SqlDbType.NVarChar,25,ParameterDirection.Input,carikod),
                cs.SetParameter("@faturano",SqlDbType.NVarChar,25,ParameterDirection.Input,faturano),
                cs.SetParameter("@hat",SqlDbType.NVarChar,1,ParameterDirection.Input,hat)
            };
                result = cs.GetDataSet("Sp_BiletListe", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Lists invoices through Sp_FatList on the "BILET" connection, filtered by account, date
        /// range, an invoice-number pair fatno1 and fatno2, and hat.
        /// </summary>
        [WebMethod]
        public DataSet FaturaList(int sirketkodu, string carikod, DateTime tarih1, DateTime tarih2, string fatno1, string fatno2, string hat)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString2);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@carikod",SqlDbType.NVarChar,50,ParameterDirection.Input,carikod),
                cs.SetParameter("@tarih1",SqlDbType.DateTime,0,ParameterDirection.Input,tarih1),
                cs.SetParameter("@tarih2",SqlDbType.DateTime,0,ParameterDirection.Input,tarih2),
                cs.SetParameter("@fatno1",SqlDbType.NVarChar,15,ParameterDirection.Input,fatno1),
                cs.SetParameter("@fatno2",SqlDbType.NVarChar,15,ParameterDirection.Input,fatno2),
                cs.SetParameter("@hat",SqlDbType.NVarChar,1,ParameterDirection.Input,hat)
            };
                result = cs.GetDataSet("Sp_FatList", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        [WebMethod]
        public DataSet FaturaListSiparisID(int sirketkodu, string carikod, DateTime tarih1, DateTime tarih2, string fatno1, string fatno2, string hat, string sipid)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString2);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@carikod",SqlDbType.NVarChar,50,ParameterDirection.Input,carikod),
                cs.SetParameter("@tarih1",SqlDbType.DateTime,0,ParameterDirection.Input,tarih1),
                cs.SetParameter("@tarih2",SqlDbType.DateTime,0,ParameterDirection.Input,tarih2),
                cs.SetParameter("@fatno1",SqlDbType.NVarChar,15,ParameterDirection.Input,fatno1),
                cs.SetParameter("@fatno2",SqlDbType.NVarChar,15,ParameterDirection.Input,fatno2),
                cs.SetParameter("@hat",SqlDbType.NVarChar,1,ParameterDirection.Input,hat),
                cs.SetParameter("@sipid",SqlDbType.NVarChar,100,ParameterDirection.Input,sipid)
            };
                result = cs.GetDataSet("Sp_FatListSipid", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns the Sp_FatDetayListe rows for one invoice, identified by invoice date, account
        /// code and invoice number, on the "BILET" connection.
        /// </summary>
        [WebMethod]
        public DataSet FaturaDetayList(int sirketkodu, DateTime fattar, string carikodu, string faturano)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString2);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@fattar",SqlDbType.DateTime,0,ParameterDirection.Input,fattar),
                cs.SetParameter("@carikodu",SqlDbType.NVarChar,50,ParameterDirection.Input,carikodu),
                cs.SetParameter("@faturano",SqlDbType.NVarChar,25,ParameterDirection.Input,faturano)
            };
                result = cs.GetDataSet("Sp_FatDetayListe", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Reads a credit status, limit and credit amount for one account through GetKrediLimit's
        /// three output parameters, and returns them as a KrediLimit object.
        /// </summary>
        [WebMethod]
        public KrediLimit KrediLimitTutar(int sirketkodu, string hesapkodu)
        {
            // Created up front, so each field left NULL by the procedure keeps its default: Status
            // stays null and Limit and Kredi stay 0.0.
            KrediLimit result = new KrediLimit();

            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                    cs.SetParameter("@sirketkodu",SqlDbType.Int,0,ParameterDirection.Input,sirketkodu),
                cs.SetParameter("@Hesapkodu",SqlDbType.VarChar,0,ParameterDirection.Input,hesapkodu),
                cs.SetParameter("@status",SqlDbType.VarChar,3,ParameterDirection.Output,0),
                cs.SetParameter("@limit",SqlDbType.Money,0,ParameterDirection.Output,0),
                cs.SetParameter("@kredi",SqlDbType.Money,0,ParameterDirection.Output,0)
            };
                var output = cs.ExecSProcRets("GetKrediLimit", paramArray);
                // Each of the three outputs is checked and copied separately, so a NULL in one
                // output does not stop the others from being filled. For example, a status of "OK"
                // with a NULL limit gives Status "OK", Limit 0 and Kredi as returned.
                if (output["@status"].Value != DBNull.Value)
                {
                    result.Status = output["@status"].Value.ToString();
                }

                if (output["@limit"].Value != DBNull.Value)
                {
                    result.Limit = Convert.ToDouble(output["@limit"].Value);
                }

                if (output["@kredi"].Value != DBNull.Value)
                {
                    result.Kredi = Convert.ToDouble(output["@kredi"].Value);
                }
            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns the Sp result for profile template SablonID as a DataSet, called on the
        /// "CARIHESAP" connection.
        /// </summary>
        [WebMethod]
        public DataSet ProfileTempleteList(int SablonID)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@SablonId",SqlDbType.Int,0,ParameterDirection.Input,SablonID)
            };
                result = cs.GetDataSet("sp_ProfilSablonList   ", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns the field rows of one profile template through sp_ProfilSablonDetayList.
        /// ProfileTempleteDetailListTest reads the same kind of data directly from Profil_Sablon.
        /// </summary>
        [WebMethod]
        public DataSet ProfileTempleteDetailList(int SablonID)
        {
            DataSet result;
            var cs = new ClassDAL(myConnString);
            try
            {
                var paramArray = new SqlParameter[]{
                cs.SetParameter("@SablonId",SqlDbType.Int,0,ParameterDirection.Input,SablonID)
            };
                result = cs.GetDataSet("sp_ProfilSablonDetayList", paramArray);

            }
            finally
            {
                cs.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Inserts one Profil row for template SablonID from a JSON body of fieldcode and fielddata
        /// pairs. It returns the new row's identity, or 0 when nothing is inserted or no identity
        /// comes back.
        /// </summary>
        [WebMethod]
        public int ProfileDataImport(int SablonID, string JsonData)
        {
            int result = 0;

            // JsonData must be non-null JSON that contains a profildata list. A null string
            // deserialises to null, and the Count check on the next line would then throw.
            ProfileJson _profilejson = JsonDeserialize<ProfileJson>(JsonData);

            // An empty list skips the insert entirely, and the method returns 0.
            if (_profilejson.profildata.Count > 0)
            {
                // Uses its own SqlConnection rather than ClassDAL or ServiceCari. Both using
                // blocks close the connection and dispose the command, even when ExecuteScalar
                // throws.
                using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["CARIHESAP"].ToString()))
                using (var cmd = conn.CreateCommand())
                {
                    // The text ends with a comma so that the loop can tell the first kept column
                    // apart from later ones, which need a separating comma.
                    string SqlTemplate = "insert into Profil(SablonId,";
                    for (int i = 0; i < _profilejson.profildata.Count; i++)
                    {
                        // Bracket-quotes the field code as a column name and doubles any "]"
                        // inside it, so the name stays a single identifier.
                        string column = "[" + _profilejson.profildata[i].fieldcode.Replace("]", "]]") + "]";
                        // The first character of the field code selects the column kind. An empty
                        // fieldcode makes Substring throw here.
                        string type = _profilejson.profildata[i].fieldcode.Substring(0, 1);
                        // Skips codes that do not start with S, B, M or D, so those entries add
                        // neither a column nor a value.
                        if (type != "S" && type != "B" && type != "M" && type != "D")
                        {
                            continue;
                        }
                        // Right after "SablonId," the template ends with a comma and the column is
                        // appended directly. Every later column is prefixed with its own comma.
                        if (SqlTemplate.EndsWith(","))
                        {
                            SqlTemplate += column;
                        }
                        else
                        {
                            SqlTemplate += "," + column;
                        }
                    }
                    // SablonID is an int, so formatting it into the text inserts only digits. The
                    // trailing comma plays the same role in the value list as it does in the
                    // column list.
                    SqlTemplate = SqlTemplate + string.Format(") values({0},", SablonID);
                    // Repeats the same S/B/M/D filter in the same order as the column loop, so the
                    // nth kept value lines up with the nth kept column.
                    for (int i = 0; i < _profilejson.profildata.Count; i++)
                    {
                        string type = _profilejson.profildata[i].fieldcode.Substring(0, 1);
                        if (type == "S" || type == "B" || type == "M" || type == "D")
                        {
                            // Parameter names use the original list index, so they can skip
                            // numbers. For example, fields S1, X9 and M2 with SablonID 7 give
                            // "insert into Profil(SablonId,[S1],[M2]) values(7,@p0,@p2)".
                            string paramName = "@p" + i;
                            if (SqlTemplate.EndsWith(","))
                            {
                                SqlTemplate += paramName;
                            }
                            else
                            {
                                SqlTemplate += "," + paramName;
                            }
                            // The value is sent as a parameter and not placed in the SQL text. A
                            // null fielddata is sent as DBNull, so the column receives NULL.
                            cmd.Parameters.AddWithValue(paramName, _profilejson.profildata[i].fielddata ?? DBNull.Value);
                        }
                    }
                    // Running the insert and SCOPE_IDENTITY() in one batch on the same command
                    // returns the identity created by this insert.
                    SqlTemplate = SqlTemplate + "); SELECT SCOPE_IDENTITY()";
                    cmd.CommandText = SqlTemplate;
                    conn.Open();
                    // ExecuteScalar takes the first column of the first row, which is the
                    // SCOPE_IDENTITY() value.
                    object scalar = cmd.ExecuteScalar();
                    // SCOPE_IDENTITY() yields NULL when no identity was generated. That case
                    // leaves result at 0. Otherwise the numeric value is converted to int.
                    if (scalar != null && scalar != DBNull.Value)
                    {
                        result = Convert.ToInt32(scalar);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Returns Profil rows, filtered by template and by row id, each turned into a ProfileData.
        /// Every row carries one FieldList entry per field of template SablonID, in the order
        /// ProfileTempleteDetailListTest returns them.
        /// </summary>
        [WebMethod]
        public List<ProfileData> ProfileDataList(int SablonID, int DataID)
        {
            List<ProfileData> result = new List<ProfileData>();

            // The field definitions are read first. That call finishes with its own Disconnect on
            // the same ServiceCari before this method resets it and opens the row reader.
            List<ProfileFieldInfo> _FieldInfos = ProfileTempleteDetailListTest(SablonID);
            // Prepares the shared ServiceCari for this query, with ConvertEmptyValuesToDbNull
            // switched off as in ProfileTempleteDetailListTest.
            ServiceCari.Reset();
            ServiceCari.ConvertEmptyValuesToDbNull = false;
            // The always-true "Id > 0" condition lets each optional filter be appended with " and
            // ". For example, SablonID 3 and DataID 0 give "select * from Profil where Id > 0 and
            // SablonID = 3".
            string SqlTemplate = "select * from Profil where Id > 0";
            if (SablonID > 0)
            {
                SqlTemplate += string.Format(" and SablonID = {0}", SablonID);
            }
            if (DataID > 0)
            {
                SqlTemplate += string.Format(" and Id = {0}", DataID);
            }

            // Reads rows one at a time. The reader is not closed here; ServiceCari.Disconnect runs
            // after the loop.
            SqlDataReader dr = ServiceCari.ExecuteSqlReader(SqlTemplate);
            while (dr.Read())
            {

                ProfileData _ProfileDetail = new ProfileData();

                // The row id is read from column "ID" and becomes DataID, which matches the value
                // ProfileDataImport returns for an inserted row.
                _ProfileDetail.DataID = SqlUtils.ToInt(dr,"ID");
                _ProfileDetail.FieldList = new List<ProfileDataField>();
                // Adds one ProfileDataField per definition, so FieldList[i] always pairs with
                // _FieldInfos[i]. Its value is read from the column named by the field code.
                for (int i = 0; i < _FieldInfos.Count; i++)
                {
                    _ProfileDetail.FieldList.Add(new ProfileDataField());
                    _ProfileDetail.FieldList[i].FieldInfos = _FieldInfos[i];
                    // The code's first letter selects the converter: S gives a string, D a
                    // DateTime, M a double and B an int. Any other letter leaves FieldData null
                    // while still attaching the field definition.
                    string type = _FieldInfos[i].FieldCode.Substring(0, 1);
                    if (type == "S")
                    {
                        _ProfileDetail.FieldList[i].FieldData = SqlUtils.ToString(dr, _FieldInfos[i].FieldCode);
                    }
                    if (type == "D")
                    {
                        _ProfileDetail.FieldList[i].FieldData = SqlUtils.ToDateTime(dr, _FieldInfos[i].FieldCode);
                    }
                    if (type == "M")
                    {
                        _ProfileDetail.FieldList[i].FieldData = SqlUtils.ToDouble(dr, _FieldInfos[i].FieldCode);
                    }
                    if (type == "B")
                    {
                        _ProfileDetail.FieldList[i].FieldData = SqlUtils.ToInt(dr, _FieldInfos[i].FieldCode);
                    }
                }
                result.Add(_ProfileDetail);
            }
            // Runs only after every row has been read. An exception thrown inside the loop skips
            // it.
            ServiceCari.Disconnect();

            return result;
        }

        /// <summary>
        /// Reads the field definitions of one template from Profil_Sablon, ordered by Id. It has no
        /// WebMethod attribute, so it is not exposed as an operation and is used by
        /// ProfileDataList.
        /// </summary>
        public List<ProfileFieldInfo> ProfileTempleteDetailListTest(int SablonID)
        {
            List<ProfileFieldInfo> result = new List<ProfileFieldInfo>();

            ServiceCari.Reset();
            ServiceCari.ConvertEmptyValuesToDbNull = false;
            // SablonID is an int, so the formatted text holds only digits. The CASE expression
            // derives AlanTip from the first letter of AlanId, as the Profil code does, and yields
            // NULL for any other letter.
            string SqlTemplate = string.Format("select Id,AlanId,AlanAdi,Zorunlu, AlanTip =  (Case WHEN SUBSTRING(AlanId,1,1) = 'S' THEN 'String' WHEN SUBSTRING(AlanId,1,1) = 'D' THEN 'Datetime' WHEN SUBSTRING(AlanId,1,1) = 'M' THEN 'Money' WHEN SUBSTRING(AlanId,1,1) = 'B' THEN 'Integer' End) from Profil_Sablon where SablonId = '{0}' order by Id", SablonID);

            SqlDataReader dr = ServiceCari.ExecuteSqlReader(SqlTemplate);
            while (dr.Read())
            {

                ProfileFieldInfo _ProfileDetail = new ProfileFieldInfo();

                // Maps each Profil_Sablon row to a ProfileFieldInfo. FieldCode, taken from AlanID,
                // is both the Profil column name and the source of the type letter that
                // ProfileDataList switches on.
                _ProfileDetail.FieldID = SqlUtils.ToInt(dr,"Id");
                _ProfileDetail.FieldCode = SqlUtils.ToString(dr,"AlanID");
                _ProfileDetail.FieldName = SqlUtils.ToString(dr, "AlanAdi");
                _ProfileDetail.Forced = SqlUtils.ToString(dr, "Zorunlu");
                _ProfileDetail.FieldType = SqlUtils.ToString(dr, "AlanTip");
                result.Add(_ProfileDetail);
            }
            ServiceCari.Disconnect();

            return result;
        }

        /// <summary>
        /// Deserialises a JSON string with DataContractJsonSerializer. For types without contract
        /// attributes, it matches public property names exactly, so ProfileJson expects keys such
        /// as {"profildata":[{"fieldcode":"S1","fielddata":"x"}]}.
        /// </summary>
        public static T JsonDeserialize<T>(string jsonString)
        {
            // A null string returns default(T), which is null for the class types used here,
            // instead of throwing.
            if (jsonString == null) return default(T);

            // The string is encoded as UTF-8 bytes because the serializer reads from a stream and
            // not from text.
            var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (var mem = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                var obj = (T)ser.ReadObject(mem);
                mem.Close();
                return obj;
            }
        }

        /// <summary>
        /// Return type of KrediLimitTutar. Any member whose output parameter was NULL keeps its
        /// default value.
        /// </summary>
        public class KrediLimit {
            public string Status { get; set; }
            public double Limit { get; set; }
            public double Kredi { get; set; }
        }

        /// <summary>
        /// One Profil row as returned by ProfileDataList: DataID is the row's ID column and
        /// FieldList holds one entry per template field.
        /// </summary>
        public class ProfileData
        {
            public int DataID { get; set; }
            public List<ProfileDataField> FieldList { get; set; }
        }

        /// <summary>
        /// Pairs a template field definition with the value read for it. FieldData holds a string,
        /// DateTime, double or int according to the code's first letter, or null for any other
        /// letter.
        /// </summary>
        public class ProfileDataField
        {
            public ProfileFieldInfo FieldInfos { get; set; }
            public object FieldData { get; set; }
        }

        /// <summary>
        /// One Profil_Sablon row. FieldCode is AlanID, Forced is Zorunlu as text, and FieldType is
        /// the AlanTip name derived in SQL.
        /// </summary>
        public class ProfileFieldInfo
        {
            public int FieldID { get; set; }
            public string FieldCode { get; set; }
            public string FieldName { get; set; }
            public string Forced { get; set; }
            public string FieldType { get; set; }
        }

        /// <summary>
        /// Root object of the JSON accepted by ProfileDataImport. Its property name must match the
        /// "profildata" key.
        /// </summary>
        public class ProfileJson
        {
            public List<ProfileDataJson> profildata { get; set; }
        }

        /// <summary>
        /// One submitted field. Only fieldcode values starting with S, B, M or D are inserted, and
        /// fielddata is sent unchanged as the parameter value.
        /// </summary>
        public class ProfileDataJson
        {
            public string fieldcode { get; set; }
            public object fielddata { get; set; }
        }
    }
}
