/*
 * Declares one asynchronous operation that takes user and pass strings and returns a list of
 * TokenResponse.
 */
using LoginModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ServicesLogin
{
    public interface ILoginServices
    {
        Task<List<TokenResponse>> GetUserInfo(string user, string pass);
    }
}
