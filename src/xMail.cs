using System.Net.Mail;

public class xMail
{
    //구글 계정 
    private static string sender_mail = "mailer@sender.example";
    /// <summary>
    /// Used whenever sendMail gets empty sender arguments. setSender replaces them.
    /// </summary>
    private static string sender_pswd = "YOUR_PASSWORD";

    public static string smtpServer = "smtp.gmail.com";
    public static int smtpPort = 587;

    public static void setSender(string mail, string password)
    {
        sender_mail = mail;
        sender_pswd = password;
    }

    public static void sendMail(string gmail_id, string title, string message)
    {
        // Empty strings select the stored sender and password.
        sendMail(string.Empty, string.Empty, gmail_id, title, message);
    }

    public static void sendMail(string _sender_mail, string _sender_pswd, string gmail_id, string title, string message)
    {
        // An empty string falls back to the stored value. A null argument throws here.
        if(_sender_mail.Length < 1)
            _sender_mail = sender_mail;   //구글 계정 

        if(_sender_pswd.Length < 1)
            _sender_pswd = sender_pswd;   //구글 비밀번호 

        using System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();

        msg.From = new System.Net.Mail.MailAddress(_sender_mail); //보내는 사람

        msg.To.Add(gmail_id);//받는 사람

        msg.Subject = title;    //제목 
        msg.Body = message;     //내용
        
        using SmtpClient client = new SmtpClient(smtpServer);  //구글 SMTP 서버 주소
        client.Port = smtpPort;                                              //구글에서 발행하는 포트 번호 
        client.Credentials = new System.Net.NetworkCredential(_sender_mail, _sender_pswd); //인증 받을 구글계정 (from에 입력한것과 같아야함 ) 
        // On port 587 this makes SmtpClient upgrade the connection with STARTTLS.
        client.EnableSsl = true; //구글 이메일 보안 허용 

        // Sends synchronously, blocking the caller, and throws on failure.
        client.Send(msg);
    }
}
