using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
  /// <summary>
  /// Container, um alle notwendigen Informationen wie z.B. Datenkonvertierungen, Informationen zu den Datenbankdaten und die Result-Objekte aus der Recognition zu verwalten und zwischen den einzelnen Schritten in der Supplier- und DMS-Recognition durchzureichen.
  /// </summary>
  public class RecognitionContainer
  {
    private MultiPageResultReader _multiPageResultReader;
    private readonly RecognitionDocument _recognitionDocument;
    private Profile _profile;
    private Client _client;
    private Supplier _supplier;
    private List<int> _fingerprintIdsForSender;
    private string _customerSupplierNumberForStatistic;
    private AddressType _addressType;

    /// <summary>
    /// Initialisiert eine Klasse der Kapselung.
    /// </summary>
    /// <param name="recognitionDocument">Das zu verarbeitende <see cref="RecognitionDocument"/>.</param>
    public RecognitionContainer(RecognitionDocument recognitionDocument)
    {
      // The document is required and readonly, so the null checks on RecognitionDocument further
      // down always pass.
      if(recognitionDocument == null) throw new ArgumentNullException(nameof(recognitionDocument));
      _recognitionDocument = recognitionDocument;
    }

    /// <summary>
    /// Liefert oder setzt alle Informationen zum bereits durchgeführten Learning-OCR (MultiPageResultReader) des Dokuments.
    /// </summary>
    public MultiPageResultReader MultiPageResultReader
    {
      get => _multiPageResultReader;
      set => _multiPageResultReader = value;
    }

    /// <summary>
    /// Liefert alle Stammdaten des zu verarbeitenden RecognitionDocuments
    /// </summary>
    public RecognitionDocument RecognitionDocument => _recognitionDocument;

    /// <summary>
    /// Liefert oder setzt das zum Dokument zugehörige Profile
    /// </summary>
    public Profile Profile
    {
      get { return _profile; }
      set { _profile = value; }
    }

    /// <summary>
    /// Liefert oder setzt den Mandanten als gefunden über Profilfelder oder als zuvor manuell id_delivery gesetzt 
    /// </summary>
    public Client Client
    {
      get { return _client; }
      set { 
        _client = value;
        // Assigning a client also writes its id into the document, so ClientId agrees with it.
        // Setting null leaves the document's earlier ClientId in place.
        if (RecognitionDocument != null && _client != null)
        {
            RecognitionDocument.ClientId = _client.Id;
        }
      }
    }

    /// <summary>
    /// Liefert die ID des zu verwendenden Mandanten.
    /// <para>
    /// Dazu ist es nötig, dass die ID vorher einmal über id_delivery manuell gesetzt wurde oder das Client-Property (nach der Recognition) gesetzt wurde.
    /// Ansonsten wird -1 zurück gegeben.
    /// </para>
    /// </summary>
    public int ClientId
    {
      get
      {
          // The Client object wins over the id stored on the document; -1 is returned only when
          // neither is available.
          if (Client != null)
              return Client.Id;
          if (RecognitionDocument != null)
              return RecognitionDocument.ClientId;

          return -1;
      }
    }

      /// <summary>
      ///Liefert oder setzt den gefundenen Kreditor
      /// </summary>
      public Supplier Supplier
    {
      get => _supplier;
      set
      {
        // Only a real change is logged and stored; assigning the current supplier again does
        // nothing.
        if (_supplier != value)
        {
            // The second comparison repeats the outer check. Resetting to null is stored but not
            // logged, because neither branch covers it.
            if (_supplier != null && _supplier != value)
          {
            DebugCTTools.WriteLine4Debug($"Absender wird von {_supplier} auf {value} gesetzt", true);
          }
          else if (_supplier == null && value != null)
          {
            DebugCTTools.WriteLine4Debug($"Absender wird initial auf {value} gesetzt", true);
          }

          _supplier = value;
        }
      }
    }

    /// <summary>
    /// Liste mit allen gefundenen Fingerabdrucks-Ids, die auf denselben Absender verlinkt sind.
    /// </summary>
    public List<int> FingerprintIdsForSender
    {
        get
        {
            // Created lazily, so callers can add ids without a null check; assigning null brings
            // back an empty list on the next read.
            if (_fingerprintIdsForSender == null) _fingerprintIdsForSender = new List<int>();
            return _fingerprintIdsForSender;
        }

        set => _fingerprintIdsForSender = value;
    }

    /// <summary>
    /// Liefert oder setzt den Kreditor zur Statistik
    /// </summary>
    public string CustomerSupplierNumberForStatistic
    {
      get { return _customerSupplierNumberForStatistic; }
      set { _customerSupplierNumberForStatistic = value; }
    }

    /// <summary>
    /// Liefert oder setzt die Klasse, die für die Organisation der Lernfelder zr Verfügung steht.
    /// </summary>
    public object FieldMapper { get; set; }

    /// <summary>
    /// Liefert oder setzt den Pfad zum FreeformScript-Ordner
    /// </summary>
    public string FreeformScriptPath { get; set; }

    /// <summary>
    /// Liefert oder setzt den Dokumenteninhalt des zu verarbeitenden Vorgangs als byte-Array. Wird für Ridx verwendet.
    /// </summary>
    public byte[] DocumentFile { get; set; }

    /// <summary>
    /// Liefert oder setzt den aktuellen Recognition-Modus
    /// </summary>
    public ManagerMode Mode
    {
      // The mode lives on the document itself, so changes here are visible to everyone holding the
      // same RecognitionDocument.
      get { return _recognitionDocument.Mode; }
      set { _recognitionDocument.Mode = value; }
    }

    /// <summary>
    /// Liefert oder setzt das von der Klassifikation zurückgegebene Ergebnisobjekt, welches in der Supplier-Recognition verarbeitet wird.
    /// </summary>
    public IClassificationResult ClassificationResult { get; set; }

    /// <summary>
    /// Liefert oder setzt das von der Fingerprint-Ermittlung zurückgegebene Ergebnisobjekt, welches in der Supplier-Recognition verarbeitet wird.
    /// </summary>
    [Obsolete("Wird nicht mehr verwendet")]
    public IFingerprintDocumentResults DmsFingerprintResults { get; set; }

    /// <summary>
    /// Liefert oder setzt den <see cref="AddressType"/> zum Absender.
    /// </summary>
    public AddressType AddressType
    {
      get { return _addressType; }
      set { _addressType = value; }
    }

    /// <summary>
    /// Liefert den Namen des zu verarbeitenden Dokuments
    /// </summary>
    public override string ToString()
    {
      return DocumentName;
    }

    /// <summary>
    /// Liefert den Namen des zu verarbeitenden Dokuments mit weiteren Daten, falls diese vorhanden sind
    /// </summary>
    public string DocumentName
    {
      get
      {
        if (RecognitionDocument != null)
        {
          string barcode = RecognitionDocument.GetBarcode();
          // Since the constructor enforces a document, this branch is always taken and the reader
          // and fallback texts are never returned.
          return "RecognitionDocument: " + RecognitionDocument.ArchiveId + " | " + barcode + " | " + RecognitionDocument.OriginalFileName;
        }
        else if (MultiPageResultReader != null)
        {
          return "MultiPageResultReader.Filename: " + MultiPageResultReader.Filename;
        }
        else return "RecognitionDocument and MultiPageResultReader not set!";
      }
    }
  }
}
