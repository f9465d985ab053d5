#!/usr/bin/env bash
# End-to-end tests of the jobs in ../shared/JOBS.md, over HTTP against the site as `make run` starts it.
cd "$(dirname "$0")/.."
site=http://127.0.0.1:8080
mkdir -p run
make run > run/site.log 2>&1 &
pid=$!
trap 'kill $pid; wait $pid' EXIT
for i in $(seq 120); do curl -sf $site/WebService1.asmx/HelloWorld > /dev/null && break; sleep 1; done

passed=0 failed=0
check() { # NAME OUTPUT TEXT...: each TEXT must be in OUTPUT, spaces and line ends aside
    local out=$(tr -d ' \t\r\n' <<< "$2") text
    for text in "${@:3}"; do
        [[ $out == *"$text"* ]] || { failed=$((failed + 1)); echo "FAIL: $1: no $text"; return; }
    done
    passed=$((passed + 1))
}
soap() {
    curl -s -H 'Content-Type: text/xml; charset=utf-8' -H "SOAPAction: \"http://tempuri.org/$1\"" $site/WebService1.asmx \
        -d "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><$1 xmlns=\"http://tempuri.org/\">$2</$1></soap:Body></soap:Envelope>"
}

check HelloWorld "$(curl -s $site/WebService1.asmx/HelloWorld)" '>HelloWorld</string>'

soap WB_HR_InsertMethod '<id>1</id><name>Ann</name><salary>1000</salary>' > /dev/null
curl -s -d 'id=2&name=Bob&salary=2000' $site/WebService1.asmx/WB_HR_InsertMethod
soap WB_HR_InsertMethod '<id>3</id><salary>3000</salary>' > /dev/null
check "WB_HR_InsertMethod, then GetSampleData" "$(curl -s $site/WebService1.asmx/GetSampleData)" \
    '<Table1><id>1</id><name>Ann</name><salary>1000</salary></Table1><Table1><id>2</id><name>Bob</name><salary>2000</salary></Table1><Table1><id>3</id><name/><salary>3000</salary></Table1></ArrayOfTable1>'
check "GetSampleDataDT, a name left out is NULL" "$(soap GetSampleDataDT)" \
    '<id>1</id><name>Ann</name><value1>1000</value1>' '<id>2</id><name>Bob</name><value1>2000</value1>' '<id>3</id><value1>3000</value1>'

page=$(curl -s $site/WebForm1.aspx)
check "page lists the rows" "$page" '<td>1</td><td>Ann</td><td>1000</td></tr><tr><td>2</td><td>Bob</td><td>2000</td></tr><tr><td>3</td><td>&nbsp;</td><td>3000</td>'

field() { grep -o "id=\"$1\" value=\"[^\"]*" <<< "$page" | cut -d'"' -f4; }
save() {
    curl -s -w '\nHTTP %{http_code}' $site/WebForm1.aspx -d "$1&btnSave=Save" \
        --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)"
}
check "Save adds the row and the grid shows it" "$(save 'txtId=4&txtName=Cy&txtSalary=4000')" \
    '<td>3</td><td>&nbsp;</td><td>3000</td></tr><tr><td>4</td><td>Cy</td><td>4000</td></tr></table>' HTTP200
check "Save with a non-numeric Salary adds no row" \
    "$(save 'txtId=5&txtName=Di&txtSalary=lots')$(curl -s $site/WebService1.asmx/GetSampleData)" \
    HTTP200 '<id>4</id><name>Cy</name><salary>4000</salary></Table1></ArrayOfTable1>'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
