/*
 * Numbers error codes by area in separate bands: 1 to 3 general, 100s family and Revit work, 200s
 * connectors and transforms, 300s geometry, 400s downloads, 500s element processing, 600 and 700
 * data and export, and 2000 upward for AI steps and UI. No member is 0, so default(ErrorCode)
 * matches no named code.
 */
namespace Busbar_2025.EasyBusbarEntegration.Exceptions
{
   public enum ErrorCode
    {
        // Genel hatalar
        Unknown = 1,
        FileNotFound = 2,
        JsonParsingError = 3,

        // Family ve Revit 
        FamilyLoadFailed = 100,
        FamilySymbolNotFound = 101,
        FamilyActivationFailed = 102,
        ParameterNotFound = 103,
        ParameterValueSetFailed = 104,
        FamilyNeutralDirectionParts = 105,
        ElementProcessingSkipped = 106,
        /// <summary>
        /// DownloadFailed sits in the family band at 107, apart from FamilyDownloadFailed at 400 in
        /// the download band.
        /// </summary>
        DownloadFailed = 107,
        TransformationFailed = 108,
        GeometryProcessingFailed = 109,

        // Connector ve Transform
        ConnectorNotFound = 200,
        ConnectorMatchingFailed = 201,
        ElementTransformFailed = 202,
        ElementRotationFailed = 203,
        ElementMoveFailed = 204,

        // Matrix ve Geometri
        MatrixConversionFailed = 300,
        TransformCalculationFailed = 301,
        InvalidGeometry = 302,

        // Download ve Network
        FamilyDownloadFailed = 400,
        NetworkConnectionFailed = 401,

        // Element Processing 
        ElementProcessingFailed = 500,
        ChildElementProcessingFailed = 501,
        RootElementProcessingFailed = 502,

        // Data Processing
        NotFoundData = 600,
        ExportFailed = 700,

        // AI error codes
        DocumentProcessingFailed = 2000,
        AIProcessingFailed = 2001,
        InformationExtractionFailed = 2002,
        JsonGenerationFailed = 2003,
        JsonValidationFailed = 2004,
        AIAgentProcessingFailed = 2005,

        // UI related errors
        UIError = 2006
    }
}
