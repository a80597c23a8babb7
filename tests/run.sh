#!/usr/bin/env bash
# The market watch page's jobs, through the started site: tests/run.sh BASE_URL, with SITE the site's folder (make test sets both).
BASE=$1
PAGE=$BASE/Tablet/MarketWatchTablet.aspx
DB=$SITE/App_Data/FT.db
TABLET='Mozilla/5.0 (iPad; CPU OS 16_0 like Mac OS X) AppleWebKit/605.1.15 Safari/604.1'
PHONE='Mozilla/5.0 (iPhone; CPU iPhone OS 16_0 like Mac OS X) AppleWebKit/605.1.15 Mobile/15E148 Safari/604.1'
DESKTOP='Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 Chrome/120.0 Safari/537.36'
JAR=$(mktemp)
passed=0 failed=0

signin() { rm -f "$JAR"; curl -s -o /dev/null -c "$JAR" "$BASE/stubs/SignIn.aspx?UserCode=$1"; }
open() { UA=$1; OUT=$(curl -s -b "$JAR" -c "$JAR" -A "$UA" "$PAGE$2"); }
# posts the page last opened back, with its view state and the given fields
postback() { OUT=$(curl -s -b "$JAR" -c "$JAR" -A "$UA" "$PAGE" --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)" "$@"); }
field() { sed -n "s/.*id=\"$1\"[^>]*value=\"\([^\"]*\)\".*/\1/p" <<< "$OUT" | head -1; }
has() { grep -qF -- "$1" <<< "$OUT"; }
sql() { sqlite3 "$DB" "$1"; }
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }

for i in $(seq 120); do curl -s -o /dev/null -f "$BASE/stubs/SignIn.aspx?UserCode=1" && break; sleep 1; done

# Build and open the page
signin 1; open "$TABLET"
check "tablet: the user's profile with names, prices, tablet columns and widths, links and settings" \
  'has ">TCS</td>" && has "3450.10" && has ">Sell Price</th>" && has "width:35%" && has ">Standard</div>" && [[ $(field hidMaxScrips) == 5 ]] &&
   has "RefreshTime=5\">5</a>" && has "CreateProfileM.aspx?PId=1&amp;PName=MyWatch" && [[ $OUT =~ lblLastUTime\"\>[0-9]{2}:[0-9]{2}:[0-9]{2}\ [AP]M ]]'
signin 1; open "$PHONE"; a=$(! has ">Sell Price<" && has ">LTP</th>" && has "width:55%" && echo ok)
open "$PHONE" "?PId=100&PName=Default"; open "$PHONE"
check "phone: the phone's columns; a profile opened with PId comes back" '[[ $a == ok && $(field hidProfId) == 100 ]] && has ">HDFCBANK</td>"'
signin 1; open "$DESKTOP"
check "news images follow the configured colours" \
  'has "imgGlNews\" src=\"../Images/iconNewsBigW.gif" && has "imgGlNewsIndUnread\" src=\"../Images/iconNewsBigR.gif" && has "imgGlNewsRead\" src=\"../Images/iconNewsBigG.gif"'
signin 2; open "$DESKTOP"
check "desktop: first profile without prices, news only for a user with a news vendor" \
  '! has "divMktWatchNews" && has ">INFY</td><td></td>" && has ">Buy Qty</th>"'
signin 1; open "$TABLET" "?PId=100&PName=Default"
curl -s -o /dev/null -b "$JAR" "$BASE/stubs/SignIn.aspx?UserCode=1"; open "$TABLET"
check "tablet: a profile opened with PId comes back on the next plain open, from the session" '[[ $(field hidProfId) == 100 ]] && has ">HDFCBANK</td>"'
signin 1; open "$TABLET"; sql "UPDATE Touchline SET Value = '3999.99' WHERE TokenNo = 11536 AND ColumnId = 8"; postback --data "btnRefresh=Refresh"; a=$OUT
sql "UPDATE Touchline SET Value = '3888.88' WHERE TokenNo = 11536 AND ColumnId = 8"; postback --data "__EVENTTARGET=TimerMW"
check "Refresh and the timer's tick load the market watch again" '[[ $a == *3999.99* ]] && has 3888.88'
open "$TABLET" "?RefreshTime=15&wnd=Popup&LOGINALLOWEDERROR=Login%20%26%20trading%20closed"
check "RefreshTime reaches the refresh meta, wnd the market watch control, the login error its label as text" \
  'has "content=\"15\"" && has "class=\"MarketWatch Popup\"" && has "Error\">Login &amp; trading closed</span>"'
open "$TABLET" "?PId=999&PName=Missing"
check "a profile that can't be loaded shows MW6 and is logged" 'has "market watch could not be loaded" && grep -q LoadMarketWatch "$SITE/App_Data/ErrorLog.txt"'

# Add and remove scrips
signin 1; open "$TABLET" "?Type=ADD&tkn=1594&sId=1"; a=$(has "alert('The scrip is already in the profile.')" && echo ok)
open "$TABLET" "?Type=ADD&tkn=1594&sId=2"; b=$(! has "alert(" && echo ok)
open "$TABLET" "?Type=ADD&tkn=3045&sId=1"
check "add a scrip: saved, PR1 alerted, shown with its prices" \
  'has "alert('"'"'The profile is saved.'"'"')" && has ">SBIN</td><td style=\"width:17%\">815.60" && [[ $(sql "SELECT count(*) FROM ProfileScrips WHERE ProfileId = 1 AND TokenNo = 3045") == 1 ]]'
open "$TABLET" "?Type=ADD&tkn=500209&sId=2"
check "adding refuses a duplicate (PR6), an unknown token, and a sixth scrip (PR7)" \
  '[[ $a$b == okok ]] && has "alert('"'"'A profile holds at most 5'"'"')" && [[ $(sql "SELECT count(*) FROM ProfileScrips WHERE ProfileId = 1") == 5 ]]'
link=$(grep -o '/Tablet/MarketWatchTablet.aspx?Type=Delete&amp;tkn=3045&amp;sId=1' <<< "$OUT"); open "$TABLET" "/x%22y"; a=$(has '/x&quot;y?Type=Delete' && echo ok)
open "$TABLET" "?${link#*\?}"; OUT=${OUT//&amp;/&}
check "the Action link removes the scrip: saved, PR1 alerted, no longer shown" \
  '[[ -n $link && $a == ok ]] && has "alert('"'"'The profile is saved.'"'"')" && ! has ">SBIN<" && [[ $(sql "SELECT group_concat(TokenNo) FROM ProfileScrips WHERE ProfileId = 1") == 11536,1594,2885,532540 ]]'
signin 2; open "$TABLET" "?Type=Delete&tkn=1594&sId=1"
check "removing the last scrip alerts PR4 and keeps it" 'has "alert('"'"'A profile keeps at least one scrip.'"'"')" && has ">INFY</td>"'

# Addendum notices
signin 1; open "$TABLET"; url=$(field hidURL)
plain=$(printf 'UserId=TRADER1' | od -An -tx1 | tr -d ' \n' | tr a-f A-F)
check "a pending notice fills hidAddendum, hidURL with an encrypted query and hidWindowName" \
  '[[ $(field hidAddendum) == Y && $url =~ ^/UserMgmt/AddendumNoticeDisplay.aspx\?[0-9A-F]{32,}$ && $url != *$plain* && $(field hidWindowName) == AddendumsAndNotices ]] && has "<script>OpenNoticeDisplay();</script>"'
signin 2; open "$TABLET"; a=$(field hidAddendum)
sql "ALTER TABLE Notices RENAME TO NoticesGone"; signin 1; open "$TABLET"; sql "ALTER TABLE NoticesGone RENAME TO Notices"
check "no notice opens for a user who accepted all, nor when the notice query fails" \
  '[[ -z $a && -z $(field hidAddendum) ]] && has ">TCS</td>" && grep -q GetAccepetdNoticeStatus "$SITE/App_Data/ErrorLog.txt"'

# Last, as changing web.config restarts the site
sed -i /MKT_TIME_INTERVAL_LBS_STRING/d "$SITE/web.config"; sleep 2; signin 1; open "$TABLET"
check "without the refresh interval setting the tablet hides its refresh links and still shows the profile" 'has "divAutoRefresh\" style=\"display:none" && has ">TCS</td>"'

rm -f "$JAR"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
