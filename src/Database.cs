/*
 * Keeps the app's local SQLite store and moves data between it and a remote MySQL server. The
 * Task-returning members share one SQLiteAsyncConnection opened in the constructor. Many other
 * members open their own synchronous connection to almebex7.db3 in the local application data
 * folder. Several pull methods read the rows flagged Envio='A' for the agent in App.GlAgente,
 * store them locally, then delete them on the server. Push methods send local rows flagged 'W', or
 * not yet sent, and then re-flag them. Inputs and results pass largely through static App fields
 * such as GlCli, GlArt, GlDoc, Variable and Variable5, so callers set those before a call and read
 * them after it.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using MySql.Data.MySqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    /// <summary>
    /// Only the async members use the connection built from dbPath. The synchronous members rebuild
    /// their own path on every call, and shared state lives in App statics rather than in the
    /// instance.
    /// </summary>
    public class Database
    {
        /// <summary>
        /// Shared by the Task-returning members. It is assigned once in the constructor, and all
        /// its tables exist before the constructor returns.
        /// </summary>
        public SQLiteAsyncConnection _database;
        public string nom;
        /// <summary>
        /// Blocks on each CreateTableAsync, so all twelve tables exist before any query runs.
        /// sqlite-net creates a missing table or adds missing columns and keeps existing rows, so
        /// reopening the same file keeps its data.
        /// </summary>
        public Database(string dbPath)
        {
            // The true argument makes sqlite-net store DateTime values as ticks rather than as
            // text.
            _database = new SQLiteAsyncConnection(dbPath, true);
            _database.CreateTableAsync<Person>().Wait();
            _database.CreateTableAsync<Articulo>().Wait();
            _database.CreateTableAsync<Documento>().Wait();
            _database.CreateTableAsync<LineasDoc>().Wait();
            _database.CreateTableAsync<ConfiguradionDatos>().Wait();
            _database.CreateTableAsync<Iva>().Wait();
            _database.CreateTableAsync<Artimascodi>().Wait();
            _database.CreateTableAsync<ArtiLotes>().Wait();
            _database.CreateTableAsync<Caja>().Wait();
            _database.CreateTableAsync<FotoArticulos>().Wait();
            _database.CreateTableAsync<DocCobEsc>().Wait();
            _database.CreateTableAsync<Trafico>().Wait();
        }

        /// <summary>
        /// Runs the caller's SQL and maps the rows onto Caja, so the query must alias its value as
        /// Importe. The loop keeps only the last row's Importe, and an empty result returns 0.
        /// Example: rows with Importe 5 and then 8 return 8.
        /// </summary>
        public double  sqlCajaDouble(string sqli)
        {
            // This opens a separate synchronous connection by file name, so the dbPath given to
            // the constructor must point to this same almebex7.db3 file for both views to agree.
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            List<Caja> records = connection1.Query<Caja>(sqli);
           double to = 0;
            foreach (var record in records)
                {
                    to =record.Importe;
                 }
            return to;

        }
        /// <summary>
        /// Same pattern as sqlCajaDouble but reads Concepto. The last row's value wins, and no rows
        /// give an empty string.
        /// </summary>
        public string sqlCajaUltCierre(string sqli)
        {
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            List<Caja> records = connection1.Query<Caja>(sqli);
            string to="";
            foreach (var record in records)
            {
                to = record.Concepto;
            }
            return to;

        }
        /// <summary>
        /// Lists the cash entries not yet closed (Cierre 0) ordered by Tipo, with FacturaEsc
        /// replaced by a label cut from a fixed string. That string has nine leading spaces and
        /// then ten-character slots, and SQLite's substr is 1-based. So Tipo 1 starts at character
        /// 10 and yields Contado padded to ten, Tipo 2 gives Tarjeta, 3 Reposicion, 4 Cobro Doc and
        /// 5 Pagos. Tipo 0 gives only the leading blanks.
        /// </summary>
        public Task<List<Caja>> DetalledeCajaptecierre()
        {
            string sqli;
            sqli = "select Caja.Concepto, Caja.Importe,substr('         Contado   Tarjeta   ReposicionCobro Doc Pagos                                                            ',Caja.Tipo*10,10) as FacturaEsc from Caja where Cierre=0  order by Tipo;";
            return _database.QueryAsync<Caja>(sqli, "");
            
        }
        /// <summary>
        /// Executes any statement on a new synchronous connection to the same file and discards the
        /// affected-row count. Errors from the statement are not caught here, so they reach the
        /// caller.
        /// </summary>
        public void sql(string sqli)
        {
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                       Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            connection1.Execute(sqli);
        }
        /// <summary>
        /// Totals Documento.Total over documents whose Cierre is 0, rounds the sum to two decimals
        /// and maps the single aggregate row onto Documento2.Total. Example: open totals 3.333 and
        /// 1.111 sum to 4.444, which is returned as 4.44.
        /// </summary>
        public double SumCajaAlbaranes(int pep)
        {
          
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                       Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
                string sqli;
            sqli = "SELECT ROUND(SUM(Documento.total),2) as Total from Documento where Cierre = 0 ;";
            List<Documento2> records = connection1.Query<Documento2>(sqli);
            double ent=0;
           
            foreach (var record in records)
            {
                ent = record.Total;
            }
            return ent;

        }

        public Task<int> SaveCajaAsync(Caja caja)
        {

            return _database.InsertAsync(caja);
        }
        public Task<int> SaveDocCobEscAsync(DocCobEsc docCobEsc)
        {

            return _database.InsertAsync(docCobEsc);
        }

        public Task<int> SaveArtimascodiAsync(Artimascodi artimascodi)
        {

            return _database.InsertAsync(artimascodi);
        }

        public Task<int> SaveArtiLotesAsync(ArtiLotes artilotes)
        {

            return _database.InsertAsync(artilotes);
        }
        public Task<int> EliLotes(ArtiLotes artilotes)
        {

            return _database.DeleteAsync(artilotes);
        }


        public Task<int> UpdateArtimascodiAsync(Artimascodi artimascodi)
        {

            return _database.UpdateAsync(artimascodi);
        }

        public Task<int> UpdateArtiLotesAsync(ArtiLotes artilotes)
        {

            return _database.UpdateAsync(artilotes);
        }

        /// <summary>
        /// Returns the barcodes stored for the article code in App.GlArt. Only ean_ean is selected,
        /// so the other Artimascodi properties come back with default values.
        /// </summary>
        public Task<List<Artimascodi>> GetArtiMascodiAsync()
        {
            string sqli;
            sqli = "SELECT artimascodi.ean_ean from artimascodi where artimascodi.ean_codigo= ?;";
            return _database.QueryAsync<Artimascodi>(sqli, App.GlArt);
        }
        /// <summary>
        /// Lists the lot numbers and ids stored for the article code in App.GlArt.
        /// </summary>
        public Task<List<ArtiLotes>> GetArtiLotesAsync()
        {
            string sqli;
            sqli = "SELECT artilotes.ArtLote,artilotes.id from artilotes where artilotes.Art_codigo= ?;";
            return _database.QueryAsync<ArtiLotes>(sqli, App.GlArt);
        }


        /// <summary>
        /// Searches articles whose description contains App.Variable and prices them for the
        /// customer in App.GlCli, because the Person table is cut to that one row. Tipo_iva 3
        /// zeroes IVA and Tipo_iva 2 keeps REC, otherwise REC is 0. Tarifa 1 or 2 picks P_V_1 or
        /// P_V_2, and any other value falls to P_V_3. Example: Tarifa 2 and Tipo_iva 1 give PRECIO
        /// = P_V_2, IVA from the table and REC 0. The left join keeps articles whose TIVA has no
        /// Iva row, with a null IVA.
        /// </summary>
        public Task<List<ArticuloC>> ATabsearchartAsync()
        {
            string sqli;
            sqli = "SELECT Articulo.CODIGO, Articulo.DESCRIPCION,Person.Descuento, CASE WHEN Person.tipo_iva=3 then 0 else IVA.IVA END AS IVA, CASE WHEN Person.Tipo_iva=2 THEN REC ELSE 0 END AS REC, CASE WHEN Person.TARIFA=1 THEN Articulo.P_V_1 ELSE CASE WHEN Person.TARIFA=2 THEN Articulo.P_V_2 ELSE Articulo.P_V_3 END END AS PRECIO FROM PERSON, (articulo left JOIN Iva ON Articulo.TIVA = Iva.TIVA) WHERE (((Person.ID)=" + App.GlCli.ToString() + ")) AND ARTICULO.DESCRIPCION LIKE ? order by descripcion;";
            return _database.QueryAsync<ArticuloC>(sqli, "%" + App.Variable + "%");
        }

        /// <summary>
        /// Lists the articles matching App.Variable with all three prices and TIVA, so the result
        /// does not depend on App.GlCli, and the Iva join adds no selected column. Altura is '500'
        /// when a photo path is present and '1200' otherwise. imgruta &gt; '' is true only for a
        /// non-empty string, and an article without a photo gets NULL, which falls to the ELSE
        /// branch.
        /// </summary>
        public Task<List<ArticuloC>> GetmanArticulosAsync()
        {

            string sqli;
            sqli = "SELECT FotoArticulos.imgruta,case when FotoArticulos.imgruta>'' then '500' else '1200' end as Altura, Articulo.CODIGO, Articulo.DESCRIPCION,  Articulo.P_V_1,Articulo.P_V_2,Articulo.P_V_3,Articulo.TIVA FROM  (articulo left JOIN Iva ON Articulo.TIVA = Iva.TIVA) left join FotoArticulos on  Articulo.codigo = FotoArticulos.codigo WHERE  ARTICULO.DESCRIPCION LIKE ? order by descripcion;";
            return _database.QueryAsync<ArticuloC>(sqli, "%" + App.Variable + "%");
        }

        /// <summary>
        /// Unlike the search variants, it has no description filter and no ordering, and it joins
        /// customer pricing with the photo columns. The customer ID is bound as a parameter, and
        /// Altura follows the same photo rule as GetmanArticulosAsync.
        /// </summary>
        public Task<List<ArticuloC>> GetArticulosAsync()
        {
            string sqli;
            // Every article is paired with the customer in GlCli only, whose tariff, VAT type and
            // discount give its columns.
            sqli = "SELECT FotoArticulos.imgruta,case when FotoArticulos.imgruta>'' then '500' else '1200' end as Altura, Articulo.CODIGO, Articulo.DESCRIPCION,Person.Descuento, CASE WHEN Person.tipo_iva=3 then 0 else IVA.IVA END AS IVA, CASE WHEN Person.Tipo_iva=2 THEN REC ELSE 0 END AS REC, CASE WHEN Person.TARIFA=1 THEN Articulo.P_V_1 ELSE CASE WHEN Person.TARIFA=2 THEN Articulo.P_V_2 ELSE Articulo.P_V_3 END END AS PRECIO,Articulo.P_V_1,Articulo.P_V_2,Articulo.P_V_3,Articulo.TIVA FROM PERSON, (articulo left JOIN Iva ON Articulo.TIVA = Iva.TIVA) left join FotoArticulos on  Articulo.codigo = FotoArticulos.codigo WHERE Person.ID=?;";
            return _database.QueryAsync<ArticuloC>(sqli, App.GlCli);
        }

        /// <summary>
        /// Returns up to ten lines in which App.GlArt was sold to App.GlCli, newest document first.
        /// When the quantity is not 1, descripcion is prefixed with the quantity, X and the price.
        /// When there is a discount, its whole-number value follows in brackets. Sumaneta1 is
        /// quantity times price less the discount percent, rounded to cents. IvaI applies the
        /// line's Iva percent to the unrounded net. Example: 2 × 10 at 10% gives 18.00, and Iva 21
        /// gives 3.78.
        /// </summary>
        public Task<List<LineaDoc2>> GetArtVendidosClienteAsync()
        {
            string sqli;
            sqli = "select LineasDoc.ID,Articulo.codigo, Documento.Fecha ,Person.Razon_social, case when lineasdoc.cantidad<>1 then lineasdoc.cantidad||'X'||lineasdoc.precio||'' else ' ' end || case when LineasDoc.Descuento = 0 then ' ' else ' ('||round(Lineasdoc.Descuento,0)||') ' end || lineasdoc.descripcion as descripcion, lineasdoc.cantidad,LineasDoc.Precio,LineasDoc.Descuento, LineasDoc.Cantidad,round((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100,2) as Sumaneta1,(((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100)*LineasDoc.Iva)/100 as IvaI, LineasDoc.Cantidad*LineasDoc.Precio as suma from ((LineasDoc left JOIN Documento ON LineasDoc.IDDocumento = Documento.ID ) left JOIN Articulo ON LineasDoc.IDArticulo = Articulo.Codigo) left JOIN Person ON Documento.IDCliente = Person.ID  WHERE Lineasdoc.IDArticulo =? and Documento.IDCliente=" + App.GlCli.ToString() + " order by documento.fecha desc LIMIT 10 ;";
            return _database.QueryAsync<LineaDoc2>(sqli, App.GlArt);
        }

        /// <summary>
        /// Uses the same customer pricing as ATabsearchartAsync over all articles. The inner join
        /// on Iva leaves out articles whose TIVA has no Iva row, and Rec is read explicitly from
        /// the Iva table.
        /// </summary>
        public Task<List<ArticuloC>> GetArticuloscAsync()
        {
            string sqli;
            sqli = "SELECT Articulo.CODIGO, Articulo.DESCRIPCION,Person.Descuento, CASE WHEN Person.tipo_iva=3 then 0 else IVA.IVA END AS Iva, CASE WHEN Person.Tipo_iva=2 THEN IVA.Rec ELSE 0 END AS Rec, CASE WHEN Person.TARIFA=1 THEN Articulo.P_V_1 ELSE CASE WHEN Person.TARIFA=2 THEN Articulo.P_V_2 ELSE Articulo.P_V_3 END END AS PRECIO FROM PERSON, Articulo INNER JOIN Iva ON Articulo.TIVA = Iva.TIVA WHERE (((Person.ID)=" + App.GlCli.ToString() + ")) order by descripcion;";
            return _database.QueryAsync<ArticuloC>(sqli);
        }

        /// <summary>
        /// Builds the document list with display columns derived in SQL. imagenestado follows
        /// Envio: 'V' (set by AltaClienteAsql after a server confirmation) gives bv.png, '1' (set
        /// by AltaDocumentoAsql after sending) gives ba.png, and anything else, including 'W',
        /// gives br.png. Payment compares Total and Pagado rounded to cents. Equal gives bv.png,
        /// Green and Pagado; Pagado 0 gives br.png; anything else gives ba.png. Both unequal cases
        /// show Red and Pendiente. Example: Total 25.004 and Pagado 25 both round to 25.00, so the
        /// document counts as paid.
        /// </summary>
        public Task<List<Documento2>> GetDocumentoAsync()
        {
            string sqli;
            sqli = "select Documento.Cierre,CASE WHEN Documento.envio='V' then 'bv.png' else CASE WHEN Documento.envio='1'  then 'ba.png' else 'br.png' END END AS imagenestado, CASE WHEN round(Documento.Total,2)=round(Documento.pagado,2) then 'bv.png' else CASE WHEN 0=round(Documento.pagado,2) then 'br.png' else 'ba.png' END END AS imagenestado1, CASE WHEN round(Documento.Total,2)=round(Documento.pagado,2) then 'Green' else 'Red' END AS color, CASE WHEN round(Documento.Total,2)=round(Documento.pagado,2) then 'Pagado' else 'Pendiente' END AS ESTADO, Documento.ID,Documento.Fecha ,Person.Razon_social,Documento.Total,Documento.Pagado, round(documento.total,2) AS totalf,Documento.IDCliente from Documento left JOIN Person ON Documento.IDCliente = Person.ID order by Documento.ID desc";
            return _database.QueryAsync<Documento2>(sqli);
        }

        public Task<List<Person>> GetPeopleAsync()
        {
            return _database.Table<Person>().ToListAsync();
        }

        public Task<List<DocCobEsc>> GetDocCobEscAsync()
        {
            return _database.Table<DocCobEsc>().ToListAsync();
        }

        /// <summary>
        /// Matches App.Variable against either name field without regard to case, by lowering both
        /// sides. sqlite-net translates the lambda into SQL, so the filter and ordering run in the
        /// database.
        /// </summary>
        public Task<List<Person>> TabsearchAsync()
        {
            return _database.Table<Person>().Where(p => p.Razon_social.ToLower().Contains(App.Variable.ToLower()) || p.Nombre_comercial.ToLower().Contains(App.Variable.ToLower())).OrderBy(p => p.Razon_social).ToListAsync();
        }

        /// <summary>
        /// Same pattern over DocCobEsc, matching the customer name or the document number and
        /// ordering by name.
        /// </summary>
        public Task<List<DocCobEsc>> TabsearchDocAsync()
        {
            return _database.Table<DocCobEsc>().Where(p => p.NomCli.ToLower().Contains(App.Variable.ToLower()) || p.Numero.ToLower().Contains(App.Variable.ToLower())).OrderBy(p => p.NomCli).ToListAsync();
        }

        /// <summary>
        /// Returns the lines of document App.GlDoc with the same text and total columns as
        /// GetArtVendidosClienteAsync. It adds RecI, which is the line's Rec percent applied to the
        /// discounted net.
        /// </summary>
        public Task<List<LineaDoc2>> DocAsync()
        {
            string sqli;
            sqli = "select LineasDoc.ID,Articulo.codigo, Documento.Fecha ,Person.Razon_social, case when lineasdoc.cantidad<>1 then lineasdoc.cantidad||'X'||lineasdoc.precio||'' else ' ' end || case when LineasDoc.Descuento = 0 then ' ' else ' ('||round(Lineasdoc.Descuento,0)||') ' end || lineasdoc.descripcion as descripcion, lineasdoc.cantidad,LineasDoc.Precio,LineasDoc.Descuento, LineasDoc.Cantidad,round((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100,2) as Sumaneta1,(((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100)*LineasDoc.Iva)/100 as IvaI,(((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100)*LineasDoc.Rec)/100 as RecI, LineasDoc.Cantidad*LineasDoc.Precio as suma from ((LineasDoc left JOIN Documento ON LineasDoc.IDDocumento = Documento.ID ) left JOIN Articulo ON LineasDoc.IDArticulo = Articulo.Codigo) left JOIN Person ON Documento.IDCliente = Person.ID  WHERE Documento.ID ='" + App.GlDoc.ToString() + "'";
            return _database.QueryAsync<LineaDoc2>(sqli);
        }
        /// <summary>
        /// Finds the customers near the position held in App.LocLon2 and App.LocLat2. The WHERE
        /// scales each stored coordinate by 10000 before subtracting, so the window is ±1 on that
        /// scale. Example: ClieLon 2.1734 scales to 21734, and LocLon2 values from 21733 to 21735
        /// match. The selected ClieLon and ClieLat subtract the same values without scaling, so the
        /// returned objects carry those differences in place of the stored coordinates.
        /// </summary>
        public Task<List<Person>> ClientesCercaAsync()
        {
            string sqli;
            sqli = "select Person.ID,Person.Codigo,Person.Razon_social,Person.Nombre_comercial, Person.Domicilio ,Person.Localidad ,Person.Provincia ,(Person.ClieLon)-(" + App.LocLon2.ToString() + ")  as ClieLon, (Person.ClieLat)-(" + App.LocLat2.ToString() +") as ClieLat, Person.Email ,Person.Cif,Person.Telefono,Person.Descuento,Person.Tarifa,Person.Tipo_iva,Person.Codigo_postal from Person  where (Person.ClieLon*10000)-(" + App.LocLon2.ToString() +") BETWEEN -1 and 1 and (Person.ClieLat*10000)-(" + App.LocLat2.ToString() + ") BETWEEN -1 and 1  ; "; 
            return _database.QueryAsync<Person>(sqli);
        }

        /// <summary>
        /// The inner joins drop lines whose document or customer row is missing, unlike the left
        /// joins in DocAsync. suma is the raw quantity times price, with no discount applied.
        /// </summary>
        public Task<List<Documento2>> DocImprimir()
        {
            string sqli;
            sqli = "select LineasDoc.ID,Documento.Fecha ,Person.Razon_social, LineasDoc.Descripcion,LineasDoc.Precio, LineasDoc.Cantidad,LineasDoc.Cantidad*LineasDoc.Precio as suma,Documento.IDCliente from (LineasDoc INNER JOIN Documento ON LineasDoc.IDDocumento = Documento.ID  ) INNER JOIN Person ON Documento.IDCliente = Person.ID  WHERE Documento.ID ='" + App.GlDoc.ToString() + "'";
            return _database.QueryAsync<Documento2>(sqli);
        }

        /// <summary>
        /// App.Variable is bound twice: as an exact document ID and as a substring of the customer
        /// name. A row matching either one is returned, newest ID first.
        /// </summary>
        public Task<List<Documento2>> TabsearchDcAsync()
        {
            string sqli;
            sqli = "select Documento.ID,Documento.Fecha ,Person.Razon_social,Documento.Total,Documento.IDCliente  from Documento INNER JOIN Person ON Documento.IDCliente = Person.ID WHERE Documento.ID =? OR  Person.Razon_social Like ? ORDER by Documento.ID DESC";
            return _database.QueryAsync<Documento2>(sqli, App.Variable, "%" + App.Variable + "%");
        }

        /// <summary>
        /// Matches the documents whose Numero contains App.Variable, with both sides lowered.
        /// </summary>
        public Task<List<Documento>> TabsearchDocumentoAsync()
        {
            return _database.Table<Documento>().Where(p => p.Numero.ToLower().Contains(App.Variable.ToLower())).OrderBy(p => p.Numero).ToListAsync();
        }

        public Task<int> InslindocAsync(LineasDoc lineasdoc)
        {

            return _database.InsertAsync(lineasdoc);
        }

        public Task<int> ElilindocAsync(LineasDoc lineasdoc)
        {

            return _database.DeleteAsync(lineasdoc);
        }

        public Task<int> SavePersonAsync(Person person)
        {

            return _database.InsertAsync(person);
        }

        public Task<int> ActualizarPersonAsync(Person person)
        {
            return _database.UpdateAsync(person);
        }

        public Task<int> EliReg(Person person)
        {

            return _database.DeleteAsync(person);
        }
        public Task<int> SaveArticuloAsync(Articulo articulo)
        {

            return _database.InsertAsync(articulo);
        }
        public Task<int> ActualizarArticuloAsync(Articulo articulo)
        {
            return _database.UpdateAsync(articulo);
        }

        public Task<int> EliRegArticulo(Articulo articulo)
        {
            return _database.DeleteAsync(articulo);
        }

        public Task<int> SaveDocumentoAsync(Documento documento)
        {

            return _database.InsertAsync(documento);
        }

        public Task<int> ActualizarDocumentoAsync(Documento documento)
        {

            return _database.UpdateAsync(documento);
        }

        /// <summary>
        /// Counts the configuration rows; 0 means no row has been stored yet.
        /// </summary>
        public Task<int> GetCDAsync()
        {
            return _database.Table<ConfiguradionDatos>().CountAsync();
        }

        /// <summary>
        /// FirstOrDefaultAsync yields null when no row has the requested ID.
        /// </summary>
        public Task<ConfiguradionDatos> GetItemAsync(int id)
        {
            return _database.Table<ConfiguradionDatos>().Where(i => i.ID == id).FirstOrDefaultAsync();
        }

        public Task<Person> UltimoCodigo(int id)
        {
            return _database.Table<Person>().OrderBy(p => p.Codigo).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The row with the highest ID wins, and an empty table yields null. GetUltTraficoAsync
        /// follows the same rule.
        /// </summary>
        public Task<Documento> GetUltDocAsync(int id)
        {
            return _database.Table<Documento>().OrderByDescending(p => p.ID).FirstOrDefaultAsync();
        }

        public Task<int> SaveCDAsync(ConfiguradionDatos configuradionDatos)
        {


            return _database.InsertAsync(configuradionDatos);
        }

        public Task<Trafico> GetUltTraficoAsync()
        {
            return _database.Table<Trafico>().OrderByDescending(p => p.ID).FirstOrDefaultAsync();
        }

        public Task<int> SaveTraficoAsync(Trafico trafico)
        {
            return _database.InsertAsync(trafico);
        }

        public Task<int> SaveIvaAsync(Iva iva)
        {


            return _database.InsertAsync(iva);
        }

        public Task<int> ActualizarCDAsync(ConfiguradionDatos configuradionDatos)
        {
            return _database.UpdateAsync(configuradionDatos);
        }

        public void BorrarPerson()
        {
        }

        /// <summary>
        /// Copies the server's CONFIGURACION and IVA tables into SQLite in two independent try
        /// blocks, so a failure in the first still lets the IVA copy run. App.GlCli steps from -1
        /// to -5 as the connection opens and the command is built and run, then counts the rows
        /// read. After an exception it therefore shows the stage reached, and App.GlCliente holds
        /// the message. The price queries read GlCli as a customer ID, so after this call it no
        /// longer names a customer.
        /// </summary>
        public void AltasConfiguracionSql()
        {
            try
            {
                App.GlCli = -1;
                string sql = "SELECT CONFIGURACION.r_s,CONFIGURACION.n_c, CONFIGURACION.domicilio, CONFIGURACION.c_p, CONFIGURACION.localidad, CONFIGURACION.provincia, CONFIGURACION.telefono, CONFIGURACION.email, CONFIGURACION.cif FROM CONFIGURACION ;";
                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;


                            while (reader.Read())
                            {
                                // int.Parse on the postcode throws for an empty or non-numeric
                                // value. That ends this block through the catch without saving the
                                // row.
                                App.GlCli = App.GlCli + 1;
                                // Every configuration row uses ID 1, so GetItemAsync(1) finds it.
                                // The insert is waited for: the settings page reads the row next.
                                SaveCDAsync(new ConfiguradionDatos()
                                {

                                    ID = 1,
                                    C_Razon_social = reader.GetString(0),
                                    C_N_Comercial = reader.GetString(1),
                                    C_Domicilio = reader.GetString(2),
                                    C_CP = int.Parse(reader.GetString(3)),
                                    C_Localidad = reader.GetString(4),
                                    C_Provincia = reader.GetString(5),
                                    C_Telefono = reader.GetString(6),
                                    C_Email = reader.GetString(7),
                                    C_Cif = reader.GetString(8),
                                }).Wait();

                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
            // Each IVA row is inserted without waiting, unlike the configuration row above. TIVA,
            // IVA and REC are read by position, so they depend on the column order of the SELECT.
            try
            {
                App.GlCli = -1;
                string sql = "SELECT IVA.t_iva,IVA.iva, IVA.rec FROM IVA;";
                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;

                            while (reader.Read())
                            {
                                App.GlCli = App.GlCli + 1;
                                SaveIvaAsync(new Iva()
                                {
                                    TIVA = reader.GetInt32(0),
                                    IVA = reader.GetDouble(1),
                                    REC = reader.GetDouble(2)
                                }
                                    );

                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
        }
        public void TraficodeSql()
        {

            try
            {
            }
            catch (Exception ex) { App.GlCliente = ex.Message; }

           
        }

        /// <summary>
        /// Pulls this agent's customers flagged Envio='A' on the server into Person, then deletes
        /// them there. A positive server id means the customer already has a local ID, so that
        /// Person is updated. Otherwise a new Person is inserted with Envio 'W', which makes
        /// AltaClienteAsql send it back to the server with its local ID.
        /// </summary>
        public void AltasClientesdeSql()
        {
            // Aqui hace la orden sql del contacto
            try
            {
    
                App.GlCli = -1;
                string sql = "SELECT CLIENTE.codigo,CLIENTE.razon_social,CLIENTE.n_comercial,CLIENTE.domicilio,CLIENTE.localidad,CLIENTE.provincia,CLIENTE.c_p,CLIENTE.cif,CLIENTE.telefono,CLIENTE.iban,CLIENTE.email,CLIENTE.f_p,CLIENTE.agente,CLIENTE.tarifa,CLIENTE.descuento,CLIENTE.t_iva, CLIENTE.id,CLIENTE.LON,CLIENTE.LAT FROM CLIENTE where Envio='A' and agente=" + App.GlAgente.ToString() + " order by CLIENTE.codigo";
                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;

                            while (reader.Read())
                            {
                                if (reader.GetInt32(16) > 0)   // El registro ya existe porque se ha cogido del móvil con el id local
                                {
                                    App.GlCli = App.GlCli + 1;
                                    // The postcode and phone are parsed with a leading "0", so an
                                    // empty string becomes 0 instead of throwing. For example ""
                                    // becomes "0", and "12345" becomes "012345", which parses to
                                    // 12345. A value with spaces or letters still throws and ends
                                    // the loop through the catch.
                                    ActualizarPersonAsync(new Person()
                                        {
                                            ID = reader.GetInt32(16),
                                            Codigo = reader.GetInt32(0),
                                            Razon_social = reader.GetString(1),
                                            Nombre_comercial = reader.GetString(2),
                                            Domicilio = reader.GetString(3),
                                            Codigo_postal = int.Parse("0" + reader.GetString(6)),
                                            Localidad = reader.GetString(4),
                                            Provincia = reader.GetString(5),
                                            Telefono = int.Parse("0" + reader.GetString(8)),
                                            Email = reader.GetString(10),
                                            Cif = reader.GetString(7),
                                            Tipo_iva = reader.GetInt32(15),
                                            Tarifa = reader.GetInt32(13),
                                            Descuento = reader.GetDouble(14),
                                            ClieLon = reader.GetDouble(17),
                                            ClieLat = reader.GetDouble(18)
                                        }); 
                                }
                                else
                                {
                                SavePersonAsync(new Person()
                                {
                                    Codigo = reader.GetInt32(0),
                                    Razon_social = reader.GetString(1),
                                    Nombre_comercial = reader.GetString(2),
                                    Domicilio = reader.GetString(3),
                                    Codigo_postal = int.Parse("0" + reader.GetString(6)),
                                    Localidad = reader.GetString(4),
                                    Provincia = reader.GetString(5),
                                    Telefono = int.Parse("0" + reader.GetString(8)),
                                    Email = reader.GetString(10),
                                    Cif = reader.GetString(7),
                                    Tipo_iva = reader.GetInt32(15),
                                    Tarifa = reader.GetInt32(13),
                                    Descuento = reader.GetDouble(14),
                                    ClieLon = reader.GetDouble(17),
                                    ClieLat = reader.GetDouble(18),
                                    Envio = "W"
                                }
                                    ); 
                                }

                            }
                        }
                    }
                
                    // The server rows are deleted only after the whole read loop has finished
                    // without an exception. An earlier failure leaves them flagged 'A', so the
                    // next pull reads them again.
                    conn.Close();
                    sql = "DELETE FROM CLIENTE WHERE CLIENTE.ENVIO='A' and agente=" + App.GlAgente.ToString() + ";";
                    MySqlConnection connBorrar = new MySqlConnection(App.CadConexion);
                    connBorrar.Open();
                    MySqlCommand cmdBorrar = new MySqlCommand(sql, connBorrar);
                    cmdBorrar.ExecuteNonQuery();
                    connBorrar.Close();
                }


            }
            catch (Exception ex) { App.GlCliente = ex.Message; }

        }
        /// <summary>
        /// Runs three independent pulls: this agent's new or changed articles, the full server
        /// DOCUMENTO list into DocCobEsc, and this agent's extra barcodes from ARTI_MASCODI. Each
        /// pull has its own try, so a failure is recorded in App.GlCliente and the next pull still
        /// runs.
        /// </summary>
        public void AltasArticulosdeSql()
        {
            try
            {
                App.GlCli = -1;

                string sql = "SELECT ARTICULO.codigo,ARTICULO.descripcion,ARTICULO.p_v_1,ARTICULO.p_v_2,ARTICULO.p_v_3,ARTICULO.t_iva" +
                        " FROM ARTICULO where Envio='A' and agente=" + App.GlAgente.ToString() + ";";

                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;

                            while (reader.Read())
                            {
                                //Hay que hacer dos veces el upsert porque es asincrono
                                App.GlCli = App.GlCli + 1;
                                // Both calls run for every row. The update changes a local article
                                // that already has this Codigo, and the insert covers a code that
                                // is not yet present, so which of the two takes effect depends on
                                // the local table.
                                ActualizarArticuloAsync(new Articulo()
                                    {
                                        Codigo = reader.GetString(0),
                                        Descripcion = reader.GetString(1),
                                        P_V_1 = reader.GetDouble(2),
                                        P_V_2 = reader.GetDouble(3),
                                        P_V_3 = reader.GetDouble(4),
                                        TIVA = reader.GetInt32(5)
                                    }
                                    );
                                SaveArticuloAsync(new Articulo()
                                {
                                    Codigo = reader.GetString(0),
                                    Descripcion = reader.GetString(1),
                                    P_V_1 = reader.GetDouble(2),
                                    P_V_2 = reader.GetDouble(3),
                                    P_V_3 = reader.GetDouble(4),
                                    TIVA = reader.GetInt32(5)
                                }
                                    ); 
                            }
                        }
                    }
                    conn.Close();
                    // As with customers, the server rows are removed only after the read loop has
                    // completed.
                    sql = "DELETE FROM ARTICULO WHERE ARTICULO.ENVIO='A' AND ARTICULO.AGENTE=" + App.GlAgente.ToString() + ";";
                    MySqlConnection connBorrar = new MySqlConnection(App.CadConexion);
                    connBorrar.Open();
                    MySqlCommand cmdBorrar = new MySqlCommand(sql, connBorrar);
                    cmdBorrar.ExecuteNonQuery();
                    connBorrar.Close();
                }


            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
            // Reads every server DOCUMENTO row, with no agent filter, into DocCobEsc.
            // CobroDocEscritorio later adds collected amounts to these rows by Numero.
            try
            {
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
                App.GlCli = -1;

                string sql = "SELECT DOCUMENTO.NUMERO, DOCUMENTO.FECHA, DOCUMENTO.NOMCLI,DOCUMENTO.IMPORTET, DOCUMENTO.IMPCOBRADO " +
                        " FROM DOCUMENTO;";

                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;
                            // DocCobEsc is emptied once the server has answered and then fully
                            // reloaded, so any local ImpCobrado changes not yet sent are replaced
                            // by the server figures, and a failed fetch keeps the old list.
                            connection1.Execute("DELETE FROM DocCobEsc;");

                            while (reader.Read())
                            {
                                App.GlCli = App.GlCli + 1;
                                SaveDocCobEscAsync(new DocCobEsc()
                                {
                                    Numero = reader.GetString(0),
                                    Fecha = reader.GetDateTime(1),
                                    NomCli = reader.GetString(2),
                                    ImporteT = reader.GetDouble(3),
                                    ImpCobrado = reader.GetDouble(4),
                                }
                                    ); 
                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex) { App.GlCliente = ex.Message; }

            // Aqui hace la orden sql del EAN
            try
            {
                // Barcode rows use the same update-then-insert pair as articles.
                // GetArtiMascodiAsync, ArtCod and ArtCod1 later resolve articles through these
                // pairs.
                App.GlCli = -1;
                string sql = "SELECT ARTI_MASCODI.codigo,ARTI_MASCODI.codigo_barra FROM ARTI_MASCODI where Envio='A' and agente=" + App.GlAgente.ToString() + " ;";

                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;

                            while (reader.Read())
                            {
                                //Hay que hacer dos veces el upsert porque es asincrono
                                App.GlCli = App.GlCli + 1;
                                UpdateArtimascodiAsync(new Artimascodi()
                                {
                                    Ean_Codigo = reader.GetString(0),
                                    Ean_Ean = reader.GetString(1),
                                }
                                    );
                                SaveArtimascodiAsync(new Artimascodi()
                                {
                                    Ean_Codigo = reader.GetString(0),
                                    Ean_Ean = reader.GetString(1),
                                }
                                    ); 
                            }
                        }
                    }
                    conn.Close();
                    sql = "DELETE FROM ARTI_MASCODI WHERE ARTI_MASCODI.ENVIO='A' AND ARTI_MASCODI.AGENTE=" + App.GlAgente.ToString() + ";";
                    MySqlConnection connBorrar = new MySqlConnection(App.CadConexion);
                    connBorrar.Open();
                    MySqlCommand cmdBorrar = new MySqlCommand(sql, connBorrar);
                    cmdBorrar.ExecuteNonQuery();
                    connBorrar.Close();
                }


            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
        }


        /// <summary>
        /// The last known fix is read first and then replaced by a fresh request with medium
        /// accuracy and a ten-second limit, so only the fresh fix reaches App.LocLat and
        /// App.LocLon. A null result leaves them unchanged. Missing support, disabled location and
        /// denied permission are ignored without notice. Any other exception is shown as a toast.
        /// </summary>
        public async Task GeolocalizacionAsync()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                CancellationTokenSource cts;

                cts = new CancellationTokenSource();

                location = await Geolocation.GetLocationAsync(request, cts.Token);
                if (location != null)
                {
                    App.LocLat = location.Latitude;
                    App.LocLon = location.Longitude;
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (FeatureNotEnabledException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception ex)
            {
                Forms9Patch.Toast.Create("GEOLOCALIZACION", "" + ex.Message );
            }

        }


        /// <summary>
        /// Applies server-side edits to customers that already have a local ID (CLIENTE.id &gt; 0)
        /// by updating the Person with that ID and clearing its Envio. It reads every such row for
        /// the agent, whatever its flag, but afterwards deletes only those flagged 'A', so rows
        /// with other flags are read again on every run. Postcode and phone use Convert.ToInt32
        /// without the leading "0", so an empty string throws and stops the loop.
        /// </summary>
        public void ModificarClientesdeSql()
        {
            // Aqui hace la orden sql del contacto
            try
            {
                App.GlCli = -1;
                string sql = "SELECT CLIENTE.codigo,CLIENTE.razon_social,CLIENTE.n_comercial,CLIENTE.domicilio,CLIENTE.localidad,CLIENTE.provincia,CLIENTE.id,CLIENTE.C_P,CLIENTE.TELEFONO,CLIENTE.EMAIL, CLIENTE.CIF,CLIENTE.T_IVA,CLIENTE.TARIFA,CLIENTE.descuento,CLIENTE.LON,CLIENTE.LAT FROM CLIENTE where CLIENTE.id >0 and agente=" +App.GlAgente.ToString() + " order by CLIENTE.codigo";
                App.GlCli = -2;
                using (MySqlConnection conn = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conn.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                    {
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            App.GlCli = 0;

                            while (reader.Read())
                            {

                                App.GlCli = App.GlCli + 1;
                                ActualizarPersonAsync(new Person()
                                {
                                    ID = reader.GetInt32(6),
                                    Codigo = reader.GetInt32(0),
                                    Razon_social = reader.GetString(1),
                                    Nombre_comercial = reader.GetString(2),
                                    Domicilio = reader.GetString(3),
                                    Codigo_postal = Convert.ToInt32(reader.GetString(7)),
                                    Localidad = reader.GetString(4),
                                    Provincia = reader.GetString(5),
                                    Telefono = Convert.ToInt32(reader.GetString(8)),
                                    Email = reader.GetString(9),
                                    Cif = reader.GetString(10),
                                    Tipo_iva = reader.GetInt32(11),
                                    Tarifa = reader.GetInt32(12),
                                    Descuento = reader.GetDouble(13),
                                    ClieLon = reader.GetDouble(14),
                                    ClieLat = reader.GetDouble(15),
                                    Envio = ""
                                }
                                    ); 

                            }
                        }
                    }
                    conn.Close();
                    sql = "DELETE FROM CLIENTE WHERE CLIENTE.ID > 0 AND CLIENTE.ENVIO='A' and agente="  + App.GlAgente.ToString() + ";";
                    MySqlConnection connBorrar = new MySqlConnection(App.CadConexion);
                    connBorrar.Open();
                    MySqlCommand cmdBorrar = new MySqlCommand(sql, connBorrar);
                    cmdBorrar.ExecuteNonQuery();
                    connBorrar.Close();
                }


            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
           
        }

        /// <summary>
        /// Removes every local customer in one statement and leaves Documento and LineasDoc
        /// untouched. The left joins in GetDocumentoAsync then show those documents without a
        /// customer name, and the inner-join queries drop them.
        /// </summary>
        public void eliminarclientes()
        {
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            connection1.Execute("delete from Person ");
        }

        /// <summary>
        /// Pushes the local customers flagged 'W' to CLIENTE and clears their flag. It then reads
        /// this agent's OPERACIONES confirmations, whose NUMERO is the document ID that
        /// AltaDocumentoAsql wrote, and sets the matching local Documento to Envio 'V'. Finally it
        /// deletes those confirmations on the server. An exception before the Person update leaves
        /// the customers flagged 'W', so they are sent again on the next call.
        /// </summary>
        public void AltaClienteAsql()
        {
            try
           {
                // Aqui hace la orden sql del contacto
                MySqlConnection conn = new MySqlConnection(App.CadConexion);
                conn.Open();
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));

                /////Cliente Nuevo

                string sqli = "select Person.ID,Person.Codigo,Person.Razon_social,Person.Nombre_comercial, Person.Domicilio ,Person.Localidad ,"
                    + "Person.Provincia ,Person.Email ,Person.Cif,Person.Telefono,Person.Descuento,Person.Tarifa,Person.Tipo_iva,Person.Codigo_postal,Person.ClieLon,Person.ClieLat"
                    + " from Person where Person.Envio='W';";
                List<Person> records = connection1.Query<Person>(sqli);
 

                foreach (var record in records)
                {

                    // Discount and position go in as parameters, so their decimals do not depend
                    // on the culture's separator.
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO CLIENTE (ID,RAZON_SOCIAL,ENVIO,N_COMERCIAL,DOMICILIO,LOCALIDAD,C_P,CIF,TELEFONO,EMAIL,PROVINCIA,TARIFA,T_IVA,codigo,agente,descuento,lon,lat) VALUES (" + record.ID.ToString() + ",@razon"
                            + ",'W',@nombre,@domicilio,@localidad, '" + record.Codigo_postal.ToString() + "', @cif"
                            + ",'" + record.Telefono.ToString() + "',@email,@provincia," + record.Tarifa.ToString() + "," + record.Tipo_iva.ToString()
                            + "," + record.Codigo.ToString() + "," + App.GlAgente.ToString() + ",@descuento,@lon,@lat)", conn);
                    cmd.Parameters.AddWithValue("@razon", record.Razon_social ?? "");
                    cmd.Parameters.AddWithValue("@nombre", record.Nombre_comercial ?? "");
                    cmd.Parameters.AddWithValue("@domicilio", record.Domicilio ?? "");
                    cmd.Parameters.AddWithValue("@localidad", record.Localidad ?? "");
                    cmd.Parameters.AddWithValue("@cif", record.Cif ?? "");
                    cmd.Parameters.AddWithValue("@email", record.Email ?? "");
                    cmd.Parameters.AddWithValue("@provincia", record.Provincia ?? "");
                    cmd.Parameters.AddWithValue("@descuento", record.Descuento);
                    cmd.Parameters.AddWithValue("@lon", record.ClieLon);
                    cmd.Parameters.AddWithValue("@lat", record.ClieLat);

                    cmd.ExecuteNonQuery();
                }

                // Runs only after every insert has succeeded. Clearing the flag is what keeps a
                // customer from being sent again.
                connection1.Execute("UPDATE Person SET Envio = '' where Envio='W'");

                ///// Operaciones

                sqli = "SELECT OPERACIONES.NUMERO FROM OPERACIONES WHERE OPERACIONES.ENVIO='V' AND AGENTE=@agente";
                using (MySqlConnection conne = new MySqlConnection(App.CadConexion))
                {
                    App.GlCli = -3;
                    conne.Open();
                    App.GlCli = -4;
                    using (MySqlCommand cmde = new MySqlCommand(sqli, conne))
                    {
                        cmde.Parameters.AddWithValue("@agente", App.GlAgente);
                        App.GlCli = -5;
                        using (MySqlDataReader reader = cmde.ExecuteReader())
                        {
                            App.GlCli = 0;
                            while (reader.Read())
                            {
                                App.GlCli = App.GlCli + 1;
                                // The number is bound as a parameter and compared with
                                // Documento.Id; a confirmation with no matching local document
                                // changes nothing.
                                connection1.Execute("UPDATE DOCUMENTO SET ENVIO='V' WHERE DOCUMENTO.Id=?;", reader.GetString(0));
                            }
                        }
                    }
                }


                
                // Only this agent's confirmations are read above and deleted here.
                MySqlCommand cmdBorrar = new MySqlCommand("DELETE FROM OPERACIONES WHERE OPERACIONES.ENVIO = 'V' AND AGENTE = " + App.GlAgente.ToString() + "; ", conn);
                cmdBorrar.ExecuteNonQuery();
                conn.Close();



            }

            catch (Exception ex) { App.GlCliente = ex.Message; }
        }

        /// <summary>
        /// Adds a collected amount to the DocCobEsc row with the given Numero. imp is in
        /// hundredths, so imp 1250 adds 12.50. An unknown number updates no row and raises no
        /// error.
        /// </summary>
        public void CobroDocEscritorio(string doc , double imp)

        {
            // Para actualizar el importe cobrado de tablas que se hayan traido del escritorio
            try
            {
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
                connection1.Execute("UPDATE DocCobEsc SET ImpCobrado=ImpCobrado+? where Numero=? ;", imp/100, doc);

            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
            
        }

        /// <summary>
        /// Sends the closed cash entries (Cierre &gt; 0) not yet sent (Envio null) to the server's
        /// CAJA table under this agent's number, then marks them 'E'. Open entries with Cierre 0
        /// stay local and are listed by DetalledeCajaptecierre. The date is sent as yyyy-MM-dd
        /// text, and FacturaEsc fills NUMDOC.
        /// </summary>
        public void AltaCajaAsql()
        {
            try
            {
                MySqlConnection conn = new MySqlConnection(App.CadConexion);
                conn.Open();
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));

                string sqli = "select Caja.ID, Caja.Fecha, Caja.Tipo, Caja.Concepto, Caja.Importe, Caja.Cierre, Caja.IDDocumento, Caja.FacturaEsc from Caja WHERE Caja.Envio is null and Caja.Cierre>0 ;";
                List<Caja> records = connection1.Query<Caja>(sqli);

                foreach (var record in records)
                {
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO CAJA (ID,FECHA,TIPO,CONCEPTO,IMPORTE,AGENTE,CIERRE,IDDOCUMENTO,NUMDOC) " +
                        "VALUES (" + record.ID.ToString() + ",'" + record.Fecha.ToString("yyyy-MM-dd") + "'," + record.Tipo.ToString() + ",@concepto"
                        + ",@importe," + App.GlAgente.ToString() + "," + record.Cierre.ToString() + "," + record.IDDocumento.ToString() +
                        ",@numdoc)", conn);
                    cmd.Parameters.AddWithValue("@concepto", record.Concepto ?? "");
                    cmd.Parameters.AddWithValue("@numdoc", record.FacturaEsc ?? "");
                    cmd.Parameters.AddWithValue("@importe", record.Importe);
                    cmd.ExecuteNonQuery();
                }
               
                conn.Close();
                // The marking runs after all the inserts, so an exception during any insert leaves
                // every row unmarked and the batch is read again on the next call.
                connection1.Execute("UPDATE Caja SET Envio='E' where Envio is null and Caja.Cierre>0 ");
            }

            catch (Exception ex) { App.GlCliente = ex.Message; }
        }


        /// <summary>
        /// Pushes documents flagged 'W' in three passes over one MySQL connection. Each header goes
        /// into OPERACIONES with DocFirmado as BINARIO, each line goes into MOVIMIENTOS with its
        /// document ID as NUMERO, and new barcode pairs go into ARTI_MASCODI. The local barcodes
        /// and documents are re-flagged '1' only when all three passes finish, which
        /// GetDocumentoAsync shows as ba.png. A failure leaves them flagged 'W' for the next call.
        /// </summary>
        public void AltaDocumentoAsql()
        {
            try
            {
                MySqlConnection conn = new MySqlConnection(App.CadConexion);
                conn.Open();
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));

                string sqli = "select Documento.ID, Documento.Fecha, Documento.IDCliente, Documento.Pagado, Documento.Total, Documento.DocFirmado from Documento WHERE DOCUMENTO.ENVIO='W' ;";
                List<Documento> records = connection1.Query<Documento>(sqli);

                foreach (var record in records)
                {
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO OPERACIONES (NUMERO,FECHA,CODIGO,BINARIO,ENVIO,AGENTE) " +
                        "VALUES ('" + Convert.ToString(record.ID) + "','" + record.Fecha.ToString("yyyy-MM-dd") + "'," +
                        record.IDCliente.ToString() + ",@binario,'W'," + App.GlAgente.ToString() + ")", conn);
                    cmd.Parameters.AddWithValue("@binario", record.DocFirmado ?? "");
                    cmd.ExecuteNonQuery();
                }

                // Lines are chosen by their document's flag, so this pass must run before the
                // documents are re-flagged below.
                sqli = "select documento.id,LineasDoc.IDArticulo,LineasDoc.Cantidad,LineasDoc.Descuento,LineasDoc.Precio,LineasDoc.Descripcion"
                       + " from Documento  INNER JOIN LineasDoc ON LineasDoc.IDDocumento = Documento.ID WHERE DOCUMENTO.ENVIO='W' ;";
                List<Documento2> records2 = connection1.Query<Documento2>(sqli);

                foreach (var record in records2)
                {
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO MOVIMIENTOS (NUMERO,CODIGOART,DTO,PRECIO,CANTIDAD,DESCRIPCION) " +
                        "VALUES ('" + Convert.ToString(record.ID) + "',@codigoart"
                        + ",@dto,@precio,@cantidad,@descripcion)", conn);
                    cmd.Parameters.AddWithValue("@codigoart", record.IDArticulo ?? "");
                    cmd.Parameters.AddWithValue("@descripcion", record.Descripcion ?? "");
                    cmd.Parameters.AddWithValue("@dto", record.Descuento);
                    cmd.Parameters.AddWithValue("@precio", record.Precio);
                    cmd.Parameters.AddWithValue("@cantidad", record.Cantidad);
                    cmd.ExecuteNonQuery();
                }

                sqli = "select Artimascodi.Ean_Ean,Artimascodi.Ean_Codigo FROM Artimascodi WHERE Artimascodi.Ean_Envio='W' ;";
                List<Artimascodi> records3 = connection1.Query<Artimascodi>(sqli);


                foreach (var record in records3)
                {
                    MySqlCommand cmd = new MySqlCommand("INSERT INTO ARTI_MASCODI (CODIGO_BARRA,CODIGO,ENVIO) " +
                        "VALUES (@ean,@codigo,'W')", conn);
                    cmd.Parameters.AddWithValue("@ean", record.Ean_Ean ?? "");
                    cmd.Parameters.AddWithValue("@codigo", record.Ean_Codigo ?? "");
                    cmd.ExecuteNonQuery();
                }

                conn.Close();

                connection1.Execute("UPDATE Artimascodi SET Ean_Envio = '1' where Ean_Envio='W'");
                connection1.Execute("UPDATE Documento SET Envio = '1' where Envio='W'");
            }

            catch (Exception ex) { App.GlCliente = ex.Message; }
        }


        /// <summary>
        /// Writes each local Person ID onto the server CLIENTE row with the same codigo and flags
        /// it 'W'. From then on, ModificarClientesdeSql and AltasClientesdeSql see a positive id
        /// and update the local row instead of inserting a new one. Every Person is sent, not only
        /// flagged ones, and afterwards the Persons flagged 'I' are cleared.
        /// </summary>
        public void IddelCliente(int cod)
        {
            // Aqui hace la orden sql del contacto
            try
            {
                MySqlConnection conn = new MySqlConnection(App.CadConexion);
                conn.Open();
                SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));

                string sql = "select Person.ID,Person.Codigo from Person ;";

                List<Person> records = connection1.Query<Person>(sql);


                foreach (var record in records)
                {
                    MySqlCommand cmd = new MySqlCommand("update cliente set cliente.id=" + record.ID.ToString()
                        + ", CLIENTE.ENVIO='W' where cliente.codigo=" + record.Codigo.ToString()
                       + ";", conn);
                    cmd.ExecuteNonQuery();

                }
                conn.Close();
                connection1.Execute("UPDATE Person SET Envio = '' where Envio='I';");
            }
            catch (Exception ex) { App.GlCliente = ex.Message; }
        }
        /// <summary>
        /// Resolves a scanned barcode into App.GlArt and App.GlArticulo. The condition on
        /// ARTIMASCODI in the WHERE turns the left join into a match on that barcode only. The last
        /// matching row wins, and an unknown barcode leaves both fields as they were.
        /// </summary>
        public void ArtCod1(string cod)
            //Recuperar el código del artículo para albaranear
        {

            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            string sqli = "SELECT Articulo.CODIGO, Articulo.DESCRIPCION FROM Articulo LEFT JOIN ARTIMASCODI ON ARTICULO.CODIGO = ARTIMASCODI.EAN_CODIGO WHERE ARTIMASCODI.EAN_EAN=?";
            List<ArticuloC> records = connection1.Query<ArticuloC>(sqli, cod);
            foreach (var record in records)
            {
                App.GlArt = record.Codigo;
                App.GlArticulo = record.Descripcion;
            }
        }
        /// <summary>
        /// Same barcode lookup, but priced for App.GlCli with the rules of ATabsearchartAsync. It
        /// returns Precio, and puts Descuento, Iva and Rec as strings into Variable, Variable1 and
        /// Variable2. The inner join on Iva skips articles without an Iva row. The fields are
        /// overwritten only when a row matches, so after an unknown barcode they still hold earlier
        /// values.
        /// </summary>
        public void ArtCod(string cod)
            //Recuperar el código del artículo para albaranear

        {

            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            string sqli = "SELECT Articulo.CODIGO, Articulo.DESCRIPCION,Person.Descuento, " +
                    "CASE WHEN Person.tipo_iva=3 then 0 else IVA.IVA END AS IVA, " +
                    "CASE WHEN Person.Tipo_iva=2 THEN REC ELSE 0 END AS REC, " +
                    "CASE WHEN Person.TARIFA=1 THEN Articulo.P_V_1 " +
                    "ELSE CASE WHEN Person.TARIFA=2 THEN Articulo.P_V_2 ELSE Articulo.P_V_3 END END AS PRECIO " +
                    "FROM PERSON, Articulo INNER JOIN Iva ON Articulo.TIVA = Iva.TIVA" +
                    " LEFT JOIN ARTIMASCODI ON ARTICULO.CODIGO = ARTIMASCODI.EAN_CODIGO " +
                    "WHERE (Person.ID=" + App.GlCli.ToString() + " ) AND ARTIMASCODI.EAN_EAN=?";
            List<ArticuloC> records = connection1.Query<ArticuloC>(sqli, cod);
            foreach (var record in records)
            {
                App.GlArt = record.Codigo;
                App.Precio = record.Precio;
                App.GlArticulo = record.Descripcion;
                App.Variable = Convert.ToString(record.Descuento);
                App.Variable1 = Convert.ToString(record.Iva);
                App.Variable2 = Convert.ToString(record.Rec);
            }
        }
        /// <summary>
        /// Starts the printable HTML in App.Variable5 with the company header from
        /// ConfiguradionDatos, and stores the company name and email in App.Variable1 and
        /// App.EmailEmpresa. Variable5 is assigned rather than appended, so this must run before
        /// Impresion, which appends the document body. With no configuration row, Variable5 holds
        /// only the opening tags.
        /// </summary>
        public void RecConfig()
            //Recuperar los datos de la configuración
        {
            String sqli;
            String  sTextoImp="\r\n" +
                     "<!DOCTYPE html>" +
                    "\r\n" +
                     "<html>" +
                    "\r\n" +
            "<body>" + "\r\n" + "<font size=22>";
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
             sqli= 	"select ConfiguradionDatos.C_Email, C_Razon_social,ConfiguradionDatos.C_N_Comercial,"+
                "ConfiguradionDatos.C_Domicilio, ConfiguradionDatos.C_Localidad,ConfiguradionDatos.C_Provincia "+
                "FROM ConfiguradionDatos " ;
           List<ConfiguradionDatos> records= connection1.Query<ConfiguradionDatos>(sqli);
            foreach (var record in records)
            {

                App.Variable1 = record.C_Razon_social + ' ' + record.C_N_Comercial;
                App.EmailEmpresa = record.C_Email;
                sTextoImp += record.C_Razon_social;
                sTextoImp += "\r\n" + "___________________________________________________________________________________________________________________" + "</font size>" +
                    "\r\n\r\n" +  record.C_N_Comercial + "\r\n " + record.C_Domicilio + "\r\n " +
                record.C_Localidad + "\r\n " + record.C_Provincia;
            }
            connection1.Close();
            App.Variable5 = sTextoImp;
        }
        /// <summary>
        /// Appends document App.GlDoc to App.Variable5 as HTML. The first row writes the customer
        /// block and the table header and sets App.EmailCliente, each row adds one line, and the
        /// totals follow. Because of the inner joins, a document without a customer or without
        /// lines prints only the totals, all zero.
        /// </summary>
        public void Impresion()
            //Recuperar los datos del documento para imprimir
        {
            String sTextoImp="";
            SQLiteConnection connection1 = new SQLiteConnection(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
            String sqli ="select Documento.ID,Documento.Fecha ,Person.Razon_social," +
                "Person.Nombre_comercial, Person.Domicilio ,Person.Localidad ,Person.Provincia ,Person.Email ,Person.Cif ," +
                " Documento.Total, LineasDoc.Descripcion,LineasDoc.Precio, LineasDoc.Cantidad,LineasDoc.Cantidad*LineasDoc.Precio as suma,"+
                "round((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100,2) as sumaneta1," +
                "(((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100)*LineasDoc.Iva)/100 as IvaI," +
                "(((LineasDoc.Cantidad*LineasDoc.Precio)-((LineasDoc.Cantidad*LineasDoc.Precio)*LineasDoc.Descuento)/100)*LineasDoc.Rec)/100 as IvaR " +
                "from Documento INNER JOIN Person ON Documento.IDCliente = Person.ID " +
                " INNER JOIN LineasDoc ON LineasDoc.IDDocumento = Documento.ID WHERE Documento.ID ='" + App.GlDoc.ToString()+"'";
            List<Documento2> records = connection1.Query<Documento2>(sqli);
            double sTotal,sIva,sRec,sSuma;
            int sContador;
            sTotal = 0;
            sIva = 0;
            sRec = 0;
            sSuma = 0;
            sContador = 0;
            foreach (var record in records)
            {
                // sContador serves only as a first-row flag here. The header takes that row's
                // customer and document fields, which repeat on every row of the same document.
                if (sContador == 0)
                {
                    App.EmailCliente = record.Email;
                    sTextoImp = "<table>" + "\r\n" +
                    "<tr><td width=10%>*</td><td><font size=18>" + record.Razon_social + "</td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td><font size=24>" + record.Domicilio + "</td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td><font size=24>" + record.Localidad + "</td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td><font size=24>" + record.Provincia + "</td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td> -  </td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td> -  </td></tr>\r\n" +
                    "<tr><td width=10%>*</td><td><h2> Albaran " + "   " + record.ID.ToString() + "     Fecha     "
                    + record.Fecha.ToString() + "</h2></td></tr></table>\r\n<table style=" +
                    @"font-family:arial, Courier, monospace; font-size:150% >" + "\r\n" +
"<tr><td bgcolor=Silver width=70%><font size=24> Descripcion </h2></td><td bgcolor=Silver width=10% align=right><font size=24> Cant. </h2></td><td width=15% bgcolor=Silver align=right ><font size=24> Precio </td>" +
                     ">" +
                    "<td bgcolor=Silver width=15% align=right><font size=24> Suma </td></tr>";
                }
                // Quantity and price are printed as stored, while the last column is the
                // discounted net, so a discounted line shows a Suma below quantity times price.
                sTextoImp += "\r\n<tr><td width=70%><font size=24>" + record.Descripcion + "</td>" +
                    "<td width=10% align=right><font size=24>" + record.Cantidad.ToString("###,###,##0.00") + "</td>" +
                    "<td width=15% align=right><font size=24>" + record.Precio.ToString("###,###,##0.00") + "</td>" +
                    ">" +
                    "<td width=15% align=right><font size=24>" + record.sumaneta1.ToString("###,###,##0.00") + " </td></tr>";
                sContador += 1;
                // Totals are built from the per-line values. sumaneta1 is rounded to cents, but
                // IvaI and IvaR are not. Example: net 18.00 with Iva 21 and Rec 5.2 adds 3.78 and
                // 0.936, so the total 22.716 prints as 22.72.
                sSuma = sSuma + record.sumaneta1;
                sIva = sIva + record.IvaI;
                sRec = sRec + record.IvaR;
            }
            sTotal = sSuma + sIva + sRec;

            // Each label sits inside its format string, so it prints before the number. For
            // example 1234.5 formatted with "Suma ###,###,##0.00" gives Suma 1,234.50 under a
            // culture that groups with commas and uses a decimal point.
            sTextoImp += " <tr><td><font size=24>" + sSuma.ToString("Suma ###,###,##0.00") + "</td></tr>\r\n                " +
                "<tr><td><font size=24>" + sIva.ToString("Iva ###,###,##0.00") + "</td></tr> \r\n                "+
                "<tr><td><font size=24>" + sRec.ToString("Rec ###,###,##0.00") + "</td></tr>\r\n                "+
                "<tr><td><font size=24>" + sTotal.ToString("Total ###,###,##0.00") + "</td></tr>";
            sTextoImp += "</font size=22></table>";
            connection1.Close();
            App.Variable5 += sTextoImp;
        }
    }
}
