// Stand-in for the Nuance OmniPage CSDK: placeholder, filled below.
namespace Nuance.OmniPage.CSDK.ArgTypes { public enum RECERR { OCR_OK = 0 } }
