/*
 * Loads a Crystal Reports template, binds an optional DataSet and named parameters to it, and
 * exports the result as Word, PDF or password-protected PDF. A one-way flag splits use into two
 * phases. Data and parameters can only be set before GeneraReporte. The report and its export are
 * only reachable after it. Parameters go through a nested indexer that writes upper-cased keys
 * into the outer class's Hashtable.
 */
using System;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;

using System.Collections;
using System.IO;

using CrystalDecisions.Shared;

using com.lowagie.text.pdf;

namespace EasyGeneradorFormatoNegocio
{
	public class GeneraFormatoReporteCrystal
	{

		/// <summary>
		/// Set once by GeneraReporte and never cleared, so each instance can generate only one
		/// report.
		/// </summary>
		private bool reporteGenerado = false;
	
		private ReportDocument reporte;

		private Hashtable parametros = new Hashtable();

		private string nombreReporte;

		private DataSet dataset;

		private IndiceParametros indexadorParametros;

		public enum FormatoGrabar 
			{
			Word,
			PDF,
			PDFEncriptado
			}
	

		private void VerificaReporteGenerado()
		{
			if (!reporteGenerado)
			{
				throw new Exception ("Reporte aun no se ha generado.");
			}
		}

		private void VerificaReporteNOGenerado()
		{
			if (reporteGenerado)
			{
				throw new Exception ("Reporte ya esta generado.");
			}
		}

		public GeneraFormatoReporteCrystal(string nombreReporte)
		{
			inicializarIndexadorParametros();
			this.nombreReporte = nombreReporte;
		}

		public System.Data.DataSet Datos
		{
			get
			{
				return dataset;
			}
			set
			{
				VerificaReporteNOGenerado();
				dataset = value;
			}
		}

		public ReportDocument Reporte
		{
			get
			{
				VerificaReporteGenerado();
				return reporte;
			}

		}


		public void GeneraReporte()
		{
			VerificaReporteNOGenerado();

			// The flag is set before Load, so if Load throws, the instance still counts as
			// generated and a second call fails.
			reporteGenerado = true;
			reporte = new ReportDocument();
			reporte.Load(nombreReporte);

			if (dataset != null) reporte.SetDataSource(dataset);
			
			foreach (DictionaryEntry par in parametros)
			{
				reporte.SetParameterValue((string)par.Key, par.Value);
			}
		}
		

		public void GrabarEnFormato(FormatoGrabar formato, string documentoSalida)
		{
			VerificaReporteGenerado();

			switch (formato)
			{
				case FormatoGrabar.Word:
				reporte.ExportToDisk(ExportFormatType.WordForWindows, documentoSalida);
				break;

				case FormatoGrabar.PDF:
					reporte.ExportToDisk(ExportFormatType.PortableDocFormat, documentoSalida);
				break;

				case FormatoGrabar.PDFEncriptado:
					Stream pdfStreamEnc = reporte.ExportToStream(ExportFormatType.PortableDocFormat);
					PdfReader pdfReader = new PdfReader(pdfStreamEnc);
				
					FileStream fileOut = new FileStream(documentoSalida, FileMode.Create);

					// The PDF is re-encrypted through iText: true selects the stronger key length,
					// and printing is the only permission granted.
					PdfEncryptor.encrypt (pdfReader, fileOut, true, null, null, PdfWriter.ALLOW_PRINTING);
					break;

				default:
					throw new Exception("Formato no soportado.");
			}

		}

		public IndiceParametros Parametros
		{
			get
			{
				return indexadorParametros; 
			}
		}

		private void inicializarIndexadorParametros()
		{
			indexadorParametros = new IndiceParametros(this);
		}

		public class IndiceParametros
		{
			GeneraFormatoReporteCrystal refToOwnerClass;

			public IndiceParametros(GeneraFormatoReporteCrystal refToOwnerClass)
			{
				this.refToOwnerClass = refToOwnerClass;
			}

			public Object this[string parametro]
			{
				get 
				{
				
					// The key is upper-cased as in Add, so "fecha" finds "FECHA"; an unknown name
					// returns null from the Hashtable.
					return refToOwnerClass.parametros[parametro.ToUpper()]; 
				}
			}
	
			public int Length
			{
				get{return refToOwnerClass.parametros.Count;}
			}

			public void Add(string parametro, Object valor)
			{
				refToOwnerClass.VerificaReporteNOGenerado();
				// Hashtable.Add throws on duplicate keys, so adding "Fecha" after "FECHA" fails.
				refToOwnerClass.parametros.Add(parametro.ToUpper(), valor);
			}
		}
	}
}
