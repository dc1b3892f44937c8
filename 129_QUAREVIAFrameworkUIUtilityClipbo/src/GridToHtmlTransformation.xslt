<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the serialized grid (GridDataSchema.Grid, as GridToClipboardFormatsConverter writes it) into the HTML
     clipboard format: one table between the StartFragment and EndFragment comments, the converter's markers.
     Header rows: the column groups (spanning their columns), then the columns; a headers intersection takes the
     corner above the row captions, its pieces (texts, spaces, colons) in a row. Rows alternate the odd and even
     colours; a cell's own colours, alignment and font come from its attributes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:g="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd" exclude-result-prefixes="g">
  <!-- ASCII output (other characters as character references) has no byte order mark, which the converter's
       offsets, counted from the text without it, would leave out. -->
  <xsl:output method="html" encoding="us-ascii" indent="no"/>

  <xsl:template match="/g:Grid">
    <xsl:variable name="hasRowHeader" select="count(g:headersIntersection/g:headersIntersectionElement) &gt; 0"/>
    <html>
      <body>
        <xsl:comment> StartFragment </xsl:comment>
        <table cellspacing="0" style="border-collapse:collapse;border:1px solid {@borderColor}">
          <tr>
            <xsl:if test="$hasRowHeader">
              <th rowspan="2" style="{concat('border:1px solid ', @borderColor, ';background-color:', @headerBackColor)}">
                <xsl:for-each select="g:headersIntersection/g:headersIntersectionElement">
                  <span style="color:{@textColor}"><xsl:value-of select="@text"/></span>
                </xsl:for-each>
              </th>
            </xsl:if>
            <xsl:for-each select="g:columnGroup">
              <th style="{concat('border:1px solid ', /g:Grid/@borderColor, ';background-color:', /g:Grid/@headerBackColor, ';color:', /g:Grid/@headerForeColor)}">
                <xsl:attribute name="colspan">
                  <xsl:choose>
                    <xsl:when test="@columnCount &gt; 0"><xsl:value-of select="@columnCount"/></xsl:when>
                    <xsl:otherwise>1</xsl:otherwise>
                  </xsl:choose>
                </xsl:attribute>
                <xsl:value-of select="@caption"/>
              </th>
            </xsl:for-each>
          </tr>
          <tr>
            <xsl:for-each select="g:column | g:columnStub">
              <th style="{concat('border:1px solid ', /g:Grid/@borderColor, ';background-color:', /g:Grid/@headerBackColor, ';color:', /g:Grid/@headerForeColor)}">
                <xsl:value-of select="@caption"/>
              </th>
            </xsl:for-each>
          </tr>
          <xsl:for-each select="g:row">
            <xsl:variable name="rowColor">
              <xsl:choose>
                <xsl:when test="position() mod 2 = 1"><xsl:value-of select="/g:Grid/@oddRowsColor"/></xsl:when>
                <xsl:otherwise><xsl:value-of select="/g:Grid/@evenRowsColor"/></xsl:otherwise>
              </xsl:choose>
            </xsl:variable>
            <tr style="background-color:{$rowColor}">
              <xsl:if test="$hasRowHeader">
                <th>
                  <xsl:attribute name="style">
                    <xsl:value-of select="concat('border:1px solid ', /g:Grid/@borderColor, ';color:', @textColor)"/>
                    <xsl:if test="@headerBackgroundColor"><xsl:value-of select="concat(';background-color:', @headerBackgroundColor)"/></xsl:if>
                    <xsl:call-template name="font"/>
                  </xsl:attribute>
                  <xsl:value-of select="@caption"/>
                </th>
              </xsl:if>
              <xsl:for-each select="g:cell">
                <td>
                  <xsl:attribute name="style">
                    <xsl:value-of select="concat('border:1px solid ', /g:Grid/@borderColor)"/>
                    <xsl:if test="@text"><xsl:value-of select="concat(';color:', @textColor)"/></xsl:if>
                    <xsl:if test="@backgroundColor"><xsl:value-of select="concat(';background-color:', @backgroundColor)"/></xsl:if>
                    <xsl:if test="@textAlignment">
                      <xsl:value-of select="concat(';text-align:', translate(@textAlignment, 'LRC', 'lrc'))"/>
                    </xsl:if>
                    <xsl:call-template name="font"/>
                  </xsl:attribute>
                  <xsl:value-of select="@text"/>
                </td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:comment> EndFragment </xsl:comment>
      </body>
    </html>
  </xsl:template>

  <!-- The font attributes of a row caption or a cell as CSS: family, size in points, and the FontStyle names
       (Bold, Italic, BoldItalic, Underline, Strikeout). -->
  <xsl:template name="font">
    <xsl:if test="@fontFamily"><xsl:value-of select="concat(';font-family:', @fontFamily)"/></xsl:if>
    <xsl:if test="@fontSize"><xsl:value-of select="concat(';font-size:', @fontSize, 'pt')"/></xsl:if>
    <xsl:choose>
      <xsl:when test="contains(@fontStyle, 'Bold')">;font-weight:bold</xsl:when>
      <xsl:otherwise>;font-weight:normal</xsl:otherwise>
    </xsl:choose>
    <xsl:if test="contains(@fontStyle, 'Italic')">;font-style:italic</xsl:if>
    <xsl:if test="contains(@fontStyle, 'Underline')">;text-decoration:underline</xsl:if>
    <xsl:if test="contains(@fontStyle, 'Strikeout')">;text-decoration:line-through</xsl:if>
  </xsl:template>
</xsl:stylesheet>
