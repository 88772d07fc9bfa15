namespace Busbar_2025.SapExport
{
    /// <summary>
    /// API çağrısı sonucu: başarılıysa Data, değilse ErrorMessage
    /// </summary>
    public class ApiResult<T>
    {
        public bool IsSuccess { get; set; }
        public T Data { get; set; }
        public string ErrorMessage { get; set; }

        public static ApiResult<T> Success(T data)
        {
            return new ApiResult<T> { IsSuccess = true, Data = data };
        }

        public static ApiResult<T> Failure(string errorMessage)
        {
            return new ApiResult<T> { IsSuccess = false, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// Hata mesajı ve detayı (ör. API'nin döndüğü içerik) birlikte
        /// </summary>
        public static ApiResult<T> Failure(string errorMessage, string details)
        {
            return Failure(string.IsNullOrEmpty(details) ? errorMessage : errorMessage + ": " + details);
        }
    }
}
