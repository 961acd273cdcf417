/*
 * Holds the login reply: Status and Message, plus Data with the signed-in Radnik and the bearer
 * token that LoginReq returns.
 */
namespace LoginModels
{
    public class TokenResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public TokenResponseData Data { get; set; }

    }
    public class TokenResponseData
    {
        public Radnik Radnik { get; set; }
        public string Token { get; set; }
    }
    public class Radnik
    {
        /// <summary>
        /// Starts at -1, so a reply that has no id field leaves -1.
        /// </summary>
        public int? Id { get; set; } = -1;
        public string KorisnickoIme { get; set; }
        public string ImePrezime { get; set; }
        public string Email { get; set; }
    }

}
