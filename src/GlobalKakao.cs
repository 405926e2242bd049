/*
 * Maps error-code strings to popup messages, and downloads two text documents into static strings
 * for the Input methods to split into a UITextList. A load coroutine must finish before its
 * matching Input call, or the list is filled from whatever the string holds, which is empty at
 * start. Both loaders yield once per frame until the request finishes or reports an error, and on
 * failure they keep the previous text.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;

public class GlobalKakao
{
    static private System.Collections.Generic.Dictionary<string, int> qu;

    public static string term = string.Empty;
    public static string individualInfo = string.Empty;

    /// <summary>
    /// Returns false only for "-500", which shows nothing. Every other code, listed or not, opens
    /// an OK popup and returns true; a code with no case opens it with an empty message.
    /// </summary>
    public static bool ErrorMessage(string error)
    {
        string message = string.Empty;

        switch (error)
        {
            case "-9798": //인증서버 또는 API 서버 점검중입니다
                message = "인증서버 또는 API 서버 점검중입니다"; break;
            case "-1000": //access_token이 만료 혹은 유효하지 않은 상태
                message = "access_token이 만료 혹은 유효하지 않은 상태"; break;
            case "-500": return false;
            case "-451": //해당 앱의 이용가능 연령에 미달하는 사용자입니다
                message = "해당 앱의 이용가능 연령에 미달하는 사용자입니다"; break;
            case "-400": //refresh_token이 만료 혹은 유효하지 않은 상태
                message = "refresh_token이 만료 혹은 유효하지 않은 상태"; break;
            case "-200": //올바르지 않은 푸시 토큰입니다
                message = "올바르지 않은 푸시 토큰입니다"; break;
            case "-100": //권한이 없습니다. 권한이 부여되지 않은 정보를 요청한 경우
                message = "권한이 없습니다. 권한이 부여되지 않은 정보를 요청한 경우"; break;
            case "-32": //초대 메세지 1일 쿼터 초과
                message = "초대 메세지 1일 쿼터 초과"; break;
            case "-31": //초대메시지를 보낼 수 없는 사용자입니다. 초대메시지는 같은 수신자에게는 31일에 1번만 보낼 수 있습니다.
                message = "초대메시지를 보낼 수 없는 사용자입니다. \n 초대메시지는 같은 수신자에게는 31일에 1번만 보낼 수 있습니다."; break;
            case "-17": //메시지 수신을 차단한 사용자입니다. 
                message = "메시지 수신을 차단한 사용자입니다."; break;
            // "-16" falls through to "-14", so both codes show the same message.
            case "-16":
            case "-14": //메시지 수신을 차단한 사용자입니다. (우정포인트는 발송이 되지만 카카오톡 메시지는 전달되지 않습니다)
                message = "메시지 수신을 차단한 사용자입니다.\n (우정포인트는 발송이 되지만 카카오톡 메시지는 전달되지 않습니다)"; break;
            case "-15": //채팅방 정보를 찾을 수 없습니다.
                message = "채팅방 정보를 찾을 수 없습니다."; break;
            case "-13": //등록되지 않은 사용자입니다.
                message = "등록되지 않은 사용자입니다."; break;
            case "-12": //해당 request에 필요한 parameter가 누락되었거나 parameter 형식이 지정된 것과 다른 경우 등
                message = "해당 request에 필요한 parameter가 누락되었거나 parameter 형식이 지정된 것과 다른 경우 등"; break;
            case "-11": //탈퇴한 사용자입니다.
                message = "탈퇴한 사용자입니다."; break;
            case "-10"://해당 사용자의 카카오 계정 정보를 찾을 수 없습니다.
                message = "해당 사용자의 카카오 계정 정보를 찾을 수 없습니다."; break;
        }
    
        BiSingleton<UIMgr>.Instance.OpenOKPopup(message);

        return true;
    }

    public static IEnumerator LoadTerm()
    {
        const string TEMPLATE_PATH = "{0}/Data/{1}/{2}";
        System.Text.StringBuilder path = new System.Text.StringBuilder().AppendFormat(TEMPLATE_PATH, DqGlobal.GetFtpPathRoot(),"Release", "Term/term.txt");
        path = new System.Text.StringBuilder().AppendFormat(TEMPLATE_PATH, DqGlobal.GetFtpPathRoot(), "Release", "Term/bicoreterm.txt");

        // The request uses the bicoreterm.txt path, e.g. a root R gives
        // R/Data/Release/Term/bicoreterm.txt.
        var www = new WWW(path.ToString());

        // The loop yields one frame per pass and also ends as soon as an error is reported, before
        // isDone.
        while (!www.isDone && www.error == null)
        {
            yield return 0;
        }

        // On failure, term keeps its previous value.
        if (www.error != null)
            yield break;

        term = www.text;
    }

    public static IEnumerator LoadIndividualInfo()
    {
        const string TEMPLATE_PATH = "{0}/Data/{1}/{2}";
        System.Text.StringBuilder path = new System.Text.StringBuilder().AppendFormat(TEMPLATE_PATH, DqGlobal.GetFtpPathRoot(), "Release", "Term/individualInfo.txt");
        path = new System.Text.StringBuilder().AppendFormat(TEMPLATE_PATH, DqGlobal.GetFtpPathRoot(), "Release", "Term/bicoreindividualInfo.txt");

        // Same flow as LoadTerm but with bicoreindividualInfo.txt, and the result goes into
        // individualInfo.
        var www = new WWW(path.ToString());

        while (!www.isDone && www.error == null)
        {
            yield return 0;
        }

        if (www.error != null)
            yield break;

        individualInfo = www.text;
    }

    public static void InputTerm(UITextList text)
    {
        // Blank lines are dropped, e.g. "A\n\nB" adds two entries and leaves paragraphHistory at
        // 2.
        TextReader textReader = new StringReader(term);

        text.paragraphHistory = 0;

        while (true)
        {
            string line = textReader.ReadLine();
            if (line == null)
                break;

            if (line.Length == 0)
                continue;

            // paragraphHistory restarts at 0 and is raised before each Add, so the list's
            // paragraph limit never falls below the number of lines added.
            text.paragraphHistory++;
            text.Add(line);
        }
    }

    public static void InputIndividualInfo(UITextList text)
    {
        // Same as InputTerm, but reads individualInfo.
        TextReader textReader = new StringReader(individualInfo);

        text.paragraphHistory = 0;

        while (true)
        {
            string line = textReader.ReadLine();
            if (line == null)
                break;

            if (line.Length == 0)
                continue;

            text.paragraphHistory++;
            text.Add(line);
        }
    }
}
