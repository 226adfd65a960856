/*
 * Extracts the barcodes from a PDF file through GdPicture. After the license check it loads the
 * file and renders each page to an image at 200 dpi. It scans that image first for 1D barcodes and
 * then for PDF417 codes, tagging every hit with its page number. The hits and the page count are
 * returned in a DocumentInfoContainer. On any failure the exception is logged, the PDF object is
 * disposed and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct;
using GdPicture14;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture
{
    public class GdBarcodeReader : IBarcodeReader
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DocumentInfoContainer GetImportDocumentContainer(string filePath)
        {
            var gdPicturePdf = new GdPicturePDF();
            var barcodeList = new List<ValrezaBarcode>();
            int pageCount = 0;

            // GDPictures License
            if (GdPictureLicenseHelper.InitializeGdPictureLicenseSuccess() == false)
            {
                Log.Fatal("GdPicture kann nicht lizensiert werden");
            }

            try
            {
                GdPictureStatus loadResult = gdPicturePdf.LoadFromFile(filePath, false);
                if (loadResult == GdPictureStatus.OK)
                {
                    pageCount = gdPicturePdf.GetPageCount();

                    // GdPicture pages are numbered from 1, so the loop runs from 1 through
                    // pageCount inclusive; a file with no pages yields an empty barcode list.
                    for (int actPage = 1; actPage <= pageCount; actPage++)
                    {
                        // The page must be selected first, because rendering works on the
                        // currently selected page.
                        gdPicturePdf.SelectPage(actPage);

                        const float dpi = 200.0F;
                        const bool wholePage = false;

                        int imageId = gdPicturePdf.RenderPageToGdPictureImage(dpi, wholePage);
                        // The render status is read through GetStat; a page that fails to render
                        // is skipped without an error, so it adds no barcodes but still counts in
                        // pageCount.
                        if (gdPicturePdf.GetStat() == GdPictureStatus.OK)
                        {
                            // A new imaging object is created for each page and disposed at the
                            // end of that page.
                            var gdPictureImaging = new GdPictureImaging();

                            //Barcode1d
                            var my1DResult = gdPictureImaging.Barcode1DReaderDoScan(imageId);
                            if (my1DResult == GdPictureStatus.OK)
                            {
                                int barcodeCount = gdPictureImaging.Barcode1DReaderGetBarcodeCount();
                                // Barcode indices are 1-based, like pages, so a count of 3 reads
                                // indices 1, 2 and 3.
                                for (int counter = 1; counter <= barcodeCount; counter++)
                                {
                                    string barcodeValue = gdPictureImaging.Barcode1DReaderGetBarcodeValue(counter);
                                    var type = gdPictureImaging.Barcode1DReaderGetBarcodeType(counter);

                                    // Types with no mapping come back as Unsupported and are still
                                    // added to the list.
                                    var valrezaType = GdPictureBarcodeTypeToValrezaType.Transform(type);

                                    barcodeList.Add(new ValrezaBarcode(valrezaType, barcodeValue, actPage));
                                }
                            }

                            //Barcode2d
                            var my2DResult = gdPictureImaging.BarcodePDF417ReaderDoScan(imageId);
                            if (my2DResult == GdPictureStatus.OK)
                            {
                                int barcodeCount = gdPictureImaging.BarcodePDF417ReaderGetBarcodeCount();
                                for (int counter = 1; counter <= barcodeCount; counter++)
                                {
                                    string barcodeValue = gdPictureImaging.BarcodePDF417ReaderGetBarcodeValue(counter);

                                    // The PDF417 scanner finds only that symbology, so the type is
                                    // fixed rather than mapped.
                                    var valrezaType = ValrezaBarcodeType.Pdf417;

                                    barcodeList.Add(new ValrezaBarcode(valrezaType, barcodeValue, actPage));
                                }
                            }

                            // The image is released before the imaging object that produced it is
                            // disposed.
                            gdPictureImaging.ReleaseGdPictureImage(imageId);
                            gdPictureImaging.Dispose();
                        }
                    }
                }
                else
                {
                    // Thrown inside the try block so the catch below logs it, disposes the PDF and
                    // passes it on to the caller.
                    throw new InvalidOperationException("GdPicture konnte die Datei nicht laden: " + loadResult);
                }
            }
            catch(Exception e)
            {
                //Wird durch GDPicture ausgeloesst wenn nich registriert
                if (e.Message.StartsWith("Please register your GdPicture.NET copy"))
                {
                    // An unregistered GdPicture copy raises an exception with this message prefix,
                    // so only a short notice is logged instead of the full exception.
                    Log.Error("GdPicture muss registriert werden");
                }
                else
                {
                    Log.Error(e);
                    Log.Error("Probleme beim laden der Datei durch GdPicture");

                }
                // Disposed here because the Dispose call after the try block is skipped when the
                // exception propagates; a bare throw keeps the original stack trace.
                gdPicturePdf.Dispose();
                throw;

            }
            gdPicturePdf.Dispose();

            return new DocumentInfoContainer(filePath, pageCount, barcodeList);
        }
    }
}
