/* Stand-in for Windows Mobile's cemapi.dll: MailSyncMessages, the one call that mapi makes.
   There is no mail store here: it reports the account asked for on stderr and accepts a sync
   of a named, non-empty account. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>

#define MCF_ACCOUNT_IS_NAME 0x00000001
#define S_OK 0
#define E_INVALIDARG ((int32_t)0x80070057)

int32_t MailSyncMessages(uint16_t *pszAccount, uint32_t dwFlags)
{
    size_t units = 0;
    while (pszAccount != NULL && pszAccount[units] != 0)
        units++;
    char name[1024] = "", *in = (char *)pszAccount, *out = name;
    size_t inleft = units * 2, outleft = sizeof name - 1;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &inleft, &out, &outleft);
    iconv_close(cd);
    *out = 0;
    fprintf(stderr, "cemapi: MailSyncMessages(\"%s\", %u)\n", name, dwFlags);
    if (!(dwFlags & MCF_ACCOUNT_IS_NAME) || units == 0)
        return E_INVALIDARG;
    return S_OK;
}
