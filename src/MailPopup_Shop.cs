using UnityEngine;

public class MailPopup_Shop : MailPopup
{
}
